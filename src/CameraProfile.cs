/*
 * Maps each CameraDevice value to one or two resource names and instantiates the prefabs they
 * name. The static readonly CameraInfo entries hold the names, and GetScreen picks one entry by
 * switch. It loads one prefab when the entry's two names match and two prefabs when they differ,
 * returning an array of length one or two. Each call instantiates new objects; nothing here keeps
 * or destroys them.
 */
using UnityEngine;
public class CameraProfile
{
    public static readonly CameraInfo Spere360 = new CameraInfo
    {
        CamerName = "Spere360",
        CameraPrefab = "Spere360"
    };
    public static readonly CameraInfo Xiaoyi = new CameraInfo
    {
        CamerName = "XiaoYi",
        CameraPrefab = "Xiaoyi"
    };
    public static readonly CameraInfo ManTa = new CameraInfo
    {
        CamerName = "ManTa",
        CameraPrefab = "ManTa"
    };
    public static readonly CameraInfo Spere360_180_180 = new CameraInfo
    {
        CamerName = "Spere360_180_180",
        CameraPrefab = "Spere360_180_180"
    };
    public static readonly CameraInfo GoPro = new CameraInfo
    {
        CamerName = "GoPro",
        CameraPrefab = "GoPro"
    };

    public static readonly CameraInfo GoPro4k = new CameraInfo
    {
        CamerName = "GoPro4k",
        CameraPrefab = "GoPro4k"
    };
    public static readonly CameraInfo ShuangmuForBelvirix= new CameraInfo
    {
        CamerName = "ShuangmuForBelvirix",
        CameraPrefab = "ShuangmuForBelvirix"
    };
    public  static readonly CameraInfo Eye_11_18 = new CameraInfo
    {
        CamerName = "Eye_11_18",
        CameraPrefab = "Eye_11_18"
    };
    public static readonly CameraInfo Half_Sphere = new CameraInfo
    {
        CamerName = "Half_Sphere",
        CameraPrefab = "Half_Sphere"
    };
    /// <summary>
    /// The two names differ here, so GetScreen builds two objects: "6003Front" from CamerName
    /// first, then "6003Back" from CameraPrefab.
    /// </summary>
    public static readonly CameraInfo _6003 = new CameraInfo
    {
        CamerName = "6003Front",
        CameraPrefab = "6003Back"
    };
    public static readonly CameraInfo _6003Sym = new CameraInfo
    {
        CamerName = "_6003Sym",
        CameraPrefab = "_6003Sym"
    };
    /// <summary>
    /// Also a two-object entry: screens[0] comes from "VALSATIALeft" and screens[1] from
    /// "VALSATIARight".
    /// </summary>
    public static readonly CameraInfo VALSATIAOnly = new CameraInfo
    {
        CamerName = "VALSATIALeft",
        CameraPrefab = "VALSATIARight"
    };
    public static readonly CameraInfo VALSATIA_180_360 = new CameraInfo
    {
        CamerName = "VALSATIA_180_360",
        CameraPrefab = "VALSATIA_180_360"
    };
    /// <summary>
    /// Likewise two objects, "VALSATIA_Old_L" then "VALSATIA_Old_R"; every other entry repeats one
    /// name and yields a single object.
    /// </summary>
    public static readonly CameraInfo VALSATIA_Old = new CameraInfo
    {
        CamerName = "VALSATIA_Old_L",
        CameraPrefab = "VALSATIA_Old_R"
    };
    /// <summary>
    /// The stored names are used directly as Resources.Load paths, so each named prefab has to be
    /// under a Resources folder.
    /// </summary>
    public static GameObject[] GetScreen(CameraDevice cd)
    {
        // This is the starting value when cd matches no case below, so both names then come from a
        // fresh CameraInfo rather than from a profile.
        CameraInfo cminfo = new CameraInfo();
        switch (cd)
        {
            case CameraDevice.Spere360:
                cminfo = Spere360;
                break;
            case CameraDevice.Xiaoyi:
                cminfo = Xiaoyi;
                break;
            case CameraDevice.Manta:
                cminfo = ManTa;
                break;
            case CameraDevice.GoPro:
                cminfo = GoPro;
                break;
            case CameraDevice.GoPro4k:
                cminfo = GoPro4k;
                break;
            case CameraDevice.Spere360_180_180:
                cminfo = Spere360_180_180;
                break;
            case CameraDevice.ShuangmuForBelvirix:
                cminfo = ShuangmuForBelvirix;
                break;
            case CameraDevice.Eye_11_18:
                cminfo = Eye_11_18;
                break;
            case CameraDevice.Half_Sphere:
                cminfo = Half_Sphere;
                break;
            case CameraDevice._6003:
                cminfo = _6003;
                break;
            case CameraDevice._6003Sym:
                cminfo = _6003Sym;
                break;
            case CameraDevice.VALSATIAOnly:
                cminfo = VALSATIAOnly;
                break;
            case CameraDevice.VALSATIA_180_360:
                cminfo = VALSATIA_180_360;
                break;
            case CameraDevice.VALSATIA_Old:
                cminfo = VALSATIA_Old;
                break;
        }
        GameObject[] screens;
        // Equal names mean one prefab; for example, GoPro4k loads "GoPro4k" once, while _6003
        // fails this test and takes the two-element branch.
        if (cminfo.CamerName == cminfo.CameraPrefab)
        {
            screens = new GameObject[1];
            screens[0] = GameObject.Instantiate(Resources.Load(cminfo.CamerName)) as GameObject;
        }
        else
        {
            screens = new GameObject[2];
            screens[0] = GameObject.Instantiate(Resources.Load(cminfo.CamerName)) as GameObject;
            // Index 1 always holds the object made from CameraPrefab, and index 0 the one made
            // from CamerName.
            screens[1] = GameObject.Instantiate(Resources.Load(cminfo.CameraPrefab)) as GameObject;
        }
        return screens;
    }
}
