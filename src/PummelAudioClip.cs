/*
 * Wraps a Unity AudioClip, held in the base unityObjectAddressable, as a mod asset. It adds
 * inspector lines for channels, frequency and duration, and a length tag chosen from a fixed list
 * of five buckets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PummelAudioClip : ModAssetExternal
{
    // The editor tags to match duration values
    public static readonly List<string> DurationTagNames = new List<string>() { "< 5s", "5s-30s", "30s-1m", "1m-5m", "> 5m" };
    /// <summary>
    /// Formatted duration, built on the first DrawInspector call and reused afterwards. Nothing
    /// else assigns it, so it is not rebuilt if the clip changes.
    /// </summary>
    private string m_durationString;

    public PummelAudioClip()
    {

    }

    public AudioClip UnityAudioClip
    {
        get => (AudioClip)unityObjectAddressable; set => unityObjectAddressable = value;
    }

    public override void DrawInspector()
    {
        if (m_durationString == null)
        {
            // Converts seconds to milliseconds and formats the result as mm:ss.fff. For example, a
            // length of 75.5 gives "01:15.500".
            TimeSpan duration = TimeSpan.FromMilliseconds(UnityAudioClip.length * 1000);
            m_durationString = $"{duration.ToString(@"mm")}:{duration.ToString(@"ss")}.{duration.ToString(@"fff")}";
        }
        base.DrawInspector();
        // A value of 1 gives Mono and 2 gives Stereo; any other count, such as 6, gives "6
        // channels".
        string channelType = UnityAudioClip.channels == 1 ? "Mono" : UnityAudioClip.channels == 2 ? "Stereo" : $"{UnityAudioClip.channels} channels";
        ImGui.Text($"Channel type: {channelType}");
        ImGui.Text($"Frequency: {UnityAudioClip.frequency} Hz");
        ImGui.Text($"Duration: {m_durationString}");
    }

    public void CalculateAndAddDurationTag()
    {
        float duration = UnityAudioClip.length;
        AddTag(GetDurationTag(duration));
    }

    /// <summary>
    /// Upper bounds are exclusive: 4.9 gives "&lt; 5s", exactly 5 gives "5s-30s", 45 gives "30s-1m"
    /// and exactly 300 gives "&gt; 5m". The strings are taken from DurationTagNames by index, so
    /// that list's order must follow these thresholds.
    /// </summary>
    public static string GetDurationTag(float duration)
    {
        if (duration < 5)
            return DurationTagNames[0];
        if (duration < 30)
            return DurationTagNames[1];
        if (duration < 60)
            return DurationTagNames[2];
        if (duration < 300)
            return DurationTagNames[3];
        return DurationTagNames[4];
    }

    public override void OnDestroy(bool isRunTime)
    {
        base.OnDestroy(isRunTime);

    }
}
