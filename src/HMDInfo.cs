/*
 * Holds display and lens settings as public static fields that any code can read or overwrite at
 * run time: eye block grid size, lens separation, field of view, screen size in meters, and two
 * float coefficient arrays.
 */
using UnityEngine;

public static class HMDInfo {
    public static int eyeBlocksWide = 32;
    public static int eyeBlocksHigh = 32;
    public static float lensSeparation = 0.063f;
    public static float eyefov = 90f;
    public static float widthMeters = 0.125f;
    public static float heightMeters = 0.0707f;
    public static float horizontalOffsetMeters = 0f;
    public static float MetersPerTanAngleAtCenter = 0.0365f;
    public static float[] ChromaticAberration = new float[] { -0.006f, 0f, 0.014f, 0f };
    public static float[] K = new float[] {
        1f, 1.029f, 1.0565f, 1.088f, 1.127f, 1.175f, 1.232f, 1.298f, 1.375f, 1.464f, 1.57f,
        0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f
    };
}
