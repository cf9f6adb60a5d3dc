using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Keeps every message logged through the engine's log, for the editor's log widget: the message
/// without rich-text tags, the message with its stack trace (what Copy puts on the clipboard) and
/// its log type, at the same index in the three lists. Internal so that it does not hide
/// System.Console from the assemblies that use this one.
/// </summary>
internal static class Console
{
    public static readonly List<string> entriesClean = new List<string>();
    public static readonly List<string> stackTraces = new List<string>();
    public static readonly List<LogType> entryTypes = new List<LogType>();

    private static readonly Regex RichTextTag = new Regex("</?(color|b|i|size)(=[^>]*)?>");

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterAssembliesLoaded)]
    private static void Setup()
    {
        Application.logMessageReceived += OnLogMessageReceived;
    }

    private static void OnLogMessageReceived(string condition, string stackTrace, LogType type)
    {
        entriesClean.Add(RichTextTag.Replace(condition, ""));
        stackTraces.Add(condition + "\n" + stackTrace);
        entryTypes.Add(type);
    }

    public static void Clear()
    {
        entriesClean.Clear();
        stackTraces.Clear();
        entryTypes.Clear();
    }
}
