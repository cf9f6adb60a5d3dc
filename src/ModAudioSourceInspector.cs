/*
 * Draws the ImGui inspector for a mod audio source as grouped General, Playing and Sound sections,
 * followed by a preview button and a tip. Fields named by string are drawn by
 * ModEditorGui.DrawValue from the reflected component. The others are read from the target and
 * written straight back to it. The 2D and 3D sub-sections are shown or hidden from the current
 * spatial blend, so the layout follows the slider on the same frame it moves.
 */
using System.Linq;
using ImGuiNET;
using UnityEngine;
using UnityEngine.Rendering;

public class ModAudioSourceInspector : ModInspector //Mustn't have the same name as another ModXInspector script - They are found automatically by name
{
    /// <summary>
    /// Passed to InputEnum as its ignore list so Custom is left out of the rolloff mode choices;
    /// the array is created once per inspector instance, not on every draw.
    /// </summary>
    private readonly int[] m_ignoreCustomRolloffMode = new int[] { (int)AudioRolloffMode.Custom };
    public void OnInspector(ModReflectedType component)
    {
        ModAudioSource audioSource = (ModAudioSource)component.GetTarget();

        ImGui.Text("General");
        // Each Indent(16) here is matched by an Unindent(16); an unmatched call would shift every
        // later line of the inspector.
        ImGui.Indent(16);
        ModEditorGui.DrawValue("audioSourceType", component);
        ModEditorGui.DrawValue("audioClip", component);
        ImGui.Unindent(16);
        ImGui.Text("Playing");
        ImGui.Indent(16);
        bool newPlayOnAwake = ModEditorGui.InputBool("Play On Awake", audioSource.playOnAwake);
        // The value is written back only when the checkbox differs from the stored one, so the
        // property setter does not run on frames where nothing changed.
        if (audioSource.playOnAwake != newPlayOnAwake)
        {
            audioSource.playOnAwake = newPlayOnAwake;
        }
        ModEditorGui.DrawValue("loop", component);
        ModEditorGui.DrawValue("pitch", component);
        ImGui.Unindent(16);
        ImGui.Text("Sound");
        ImGui.Indent(16);
        audioSource.volume = ModEditorGui.InputSliderFloat("volume", audioSource.volume, 0.0f, 1.0f);
        ModEditorGui.HelpMarker("Controls how much of the sound plays in 3D space, compared to directly from the speakers (2D). \n0 = Completely 2D. \n1 = Completely 3D");
        audioSource.spatialBlend = ModEditorGui.InputSliderFloat("2D/3D Sound Blend", audioSource.spatialBlend, 0.0f, 1.0f);
        // A blend of 0 is fully 2D and 1 is fully 3D. Any value strictly between shows both
        // sections, so 0.5 shows panning and the 3D settings together.
        if (audioSource.spatialBlend != 1.0f)
        {
            ImGui.Text("2D");
            ImGui.Indent(16);
            ModEditorGui.HelpMarker("Controls the panning of the 2D portion of the sound. \n-1 = Left ear only. \n0 = Both ears equally. \n1 = Right ear only.");
            audioSource.stereoPanning = ModEditorGui.InputSliderFloat("Stereo Panning", audioSource.stereoPanning, -1.0f, 1.0f);
            ImGui.Unindent(16);
        }
        if (audioSource.spatialBlend != 0.0f)
        {
            ImGui.Text("3D");
            ImGui.Indent(16);
            ModEditorGui.HelpMarker("Controls how the volume decreases between the min and max distance.");

            // Custom is excluded from the dropdown through m_ignoreCustomRolloffMode, so only the
            // remaining rolloff modes can be picked here.
            audioSource.rolloffMode = (AudioRolloffMode)ModEditorGui.InputEnum("Rolloff Mode", typeof(AudioRolloffMode), (int)audioSource.rolloffMode, true, m_ignoreCustomRolloffMode);
            ModEditorGui.DrawValue("minDistance", component);
            ModEditorGui.DrawValue("maxDistance", component);

            ModEditorGui.HelpMarker("When enabled, the movement between the observer and the audio source will affect the pitch of the sound.");
            ModEditorGui.DrawValue("useDopplerEffect", component);
            ImGui.Unindent(16);
        }
        ImGui.Unindent(16);

        // IsPreviewingAudio is checked once per draw, and the result decides whether the stop
        // button or the preview button appears.
        if (audioSource.IsPreviewingAudio())
        {
            if (ImGui.Button("Stop Preview"))
            {
                audioSource.StopPreviewAudio();
            }
            ImGui.SameLine();
            ImGui.Text("Playing audio...");
        }
        else
        {
            if (ImGui.Button("Preview Audio Source"))
            {
                audioSource.PreviewAudio();
            }
        }
        ImGui.Separator();
        ImGui.TextWrapped("TIP: You can make this Audio Source play mid-game by using a \"Play Sound\" action on an event. Set the Target to \"Advanced\" and select this Audio Source.");
    }
}
