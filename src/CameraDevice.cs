/// <summary>
/// The cameras a movie can come from; CameraProfile maps each to its screen prefabs.
/// </summary>
public enum CameraDevice
{
    Spere360,
    Xiaoyi,
    Manta,
    GoPro,
    GoPro4k,
    Spere360_180_180,
    ShuangmuForBelvirix,
    Eye_11_18,
    Half_Sphere,
    _6003,
    _6003Sym,
    VALSATIAOnly,
    VALSATIA_180_360,
    VALSATIA_Old
}
