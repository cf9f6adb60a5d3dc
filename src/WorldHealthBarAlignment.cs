/// <summary>
/// Alignment modes, with TowardCamera as 0 and CameraDirection as 1.
/// </summary>
public enum WorldHealthBarAlignment{
TowardCamera, CameraDirection}
