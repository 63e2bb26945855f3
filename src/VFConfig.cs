using UnityEngine;

public class VFConfig
{
    /// <summary>
    /// Values index the eye arrays in VFSyncCamera2: left is 0, right is 1.
    /// </summary>
    public enum VFEye
    {
        left = 0,
        right = 1,
    }
    /* unity crashes if we use Layers 8 and 9 https://code.google.com/p/unity4-native-plugin/issues/detail?id=2 */
    public const int LeftOnlyLayer = 29;
    public const int RightOnlyLayer = 30;
}
