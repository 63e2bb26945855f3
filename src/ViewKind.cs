/// <summary>
/// How the view is turned: by dragging a finger, or by the head tracker.
/// </summary>
public enum ViewKind
{
    Finger,
    HeadTracking
}
