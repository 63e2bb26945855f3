/// <summary>
/// How a stereo frame is split between the eyes: Vertical splits u (left and right halves),
/// Horizontal splits v (upper and lower halves).
/// </summary>
public enum UVSeparate
{
    Vertical,
    Horizontal
}
