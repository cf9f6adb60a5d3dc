/// <summary>
/// Camera modes, with ThirdPerson as 0 and TopDown as 1.
/// </summary>
public enum SimpleModCameraMode{
ThirdPerson, TopDown}
