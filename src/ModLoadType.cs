/// <summary>
/// Why a mod is being loaded: into the editor, for play, for a play-test from the editor, or in
/// the background at start.
/// </summary>
public enum ModLoadType
{
    Editor = 0,
    IngameRuntime = 1,
    IngameTest = 2,
    BackgroundInitialize = 3,
}
