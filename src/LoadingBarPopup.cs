using UnityEngine;

/// <summary>
/// Modal popup with a progress bar while a mod loads: each stage the mod reports adds its share to
/// the bar and names what is loading now.
/// </summary>
public class LoadingBarPopup : EditorPopup
{
    private float m_progress;
    private string m_stageName = "";

    public LoadingBarPopup(string title)
    {
        m_title = title;
    }

    public void UpdateProgress(LoadingBarProgressStage stage)
    {
        m_progress = Mathf.Clamp01(m_progress + stage.ProgressDelta);
        m_stageName = stage.name;
    }

    public override void Draw()
    {
        ImGui.SetNextWindowSize(new Vector2(480f, 0f), ImGuiCond.Always);
        ImGui.SetNextWindowPos(EditorSystem.Instance.m_referenceResolution / 2f, ImGuiCond.Always, new Vector2(0.5f, 0.5f));
        if (ImGui.BeginPopupModal(m_title, ImGuiWindowFlags.NoResize | ImGuiWindowFlags.NoMove | ImGuiWindowFlags.NoSavedSettings))
        {
            ImGui.Text(m_stageName);
            ImGui.ProgressBar(m_progress, new Vector2(-1f, 0f), Mathf.RoundToInt(m_progress * 100f) + "%");
            EndPopup();
        }
    }

    /// <summary>
    /// Called when the mod has finished loading; the popup leaves the stack even when another
    /// popup was opened over it.
    /// </summary>
    public void ClosePopup()
    {
        EditorPopupManager.ClosePopup(this);
    }
}
