/// <summary>
/// The compression an imported texture gets.
/// </summary>
public enum PummelTextureCompression
{
    None = 0,
    Normal = 1,
    HighQuality = 2,
}
