/// <summary>
/// Effect kinds, numbered from Wood (0) to Sparkles (4).
/// </summary>
public enum SpawnEffectType{
Wood, Blood, Explosion, Confetti, Sparkles}
