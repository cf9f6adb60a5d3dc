/// <summary>
/// Outcome of loading a mod or one of its files.
/// </summary>
public enum ModLoadResult
{
    Success = 0,
    Failed = 1,
    ModMissing = 2,
    MetaDataFileMissing = 3,
    WorkshopFileMissing = 4,
    SceneFileMissing = 5,
    SceneException = 6,
    ImportFilesException = 7,
}
