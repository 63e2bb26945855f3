/*
 * Returns true once per new whole second of the supplied time; the first call, with last still
 * zero, only stores the time.
 */
using UnityEngine;
using System;

public class VFTimeUtil {
    static public float last = 0;
    static public bool SecondChanged(float tm) {
        if(Math.Abs(last) < float.Epsilon) {
            last = tm;
            return false;
        }
        float _tm = Mathf.Floor(tm);
        float _last = Mathf.Floor(last);
        bool ret = _tm > _last;
        if(ret) {
            last = tm;
        }
        return ret;
    }
}
