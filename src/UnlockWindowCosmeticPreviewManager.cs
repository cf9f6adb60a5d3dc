/// <summary>
/// Inherits CosmeticPreviewManager unchanged and adds no members of its own.
/// </summary>
public class UnlockWindowCosmeticPreviewManager : CosmeticPreviewManager
{
}
