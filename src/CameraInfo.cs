/// <summary>
/// The names of a camera's screen prefabs in Resources.
/// </summary>
public class CameraInfo
{
    public string CamerName;
    public string CameraPrefab;
}
