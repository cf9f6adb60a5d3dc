/// <summary>
/// Top-down camera modes: Static (0), Follow (1) or FollowAll (2).
/// </summary>
public enum SimpleModPlayerTopDownCameraMode{
Static, Follow, FollowAll}
