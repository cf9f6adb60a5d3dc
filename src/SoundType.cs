/// <summary>
/// Sound kinds, numbered from Music (0) to Looping (3).
/// </summary>
public enum SoundType{
Music, Effect, Ambience, Looping}
