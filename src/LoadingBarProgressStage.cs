/// <summary>
/// One named stage of loading a mod and the share of the loading bar it takes.
/// </summary>
public class LoadingBarProgressStage
{
    public string name;
    /// <summary>
    /// The share of the whole bar (0 to 1) this stage adds when it is reported.
    /// </summary>
    public float ProgressDelta;

    public LoadingBarProgressStage(string name, float progressDelta)
    {
        this.name = name;
        ProgressDelta = progressDelta;
    }
}
