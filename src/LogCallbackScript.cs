/*
 * At startup, once assemblies have loaded, Setup gives ImGui a delegate that forwards its log text
 * to Unity's Debug.Log; OnDestroy detaches it and clears ImGui's callback.
 */
using UnityEngine;

public class LogCallbackScript
{
    private static LogCallback logCallback;

    [RuntimeInitializeOnLoadMethodAttribute( RuntimeInitializeLoadType.AfterAssembliesLoaded )]
    public static void Setup()
    {
        logCallback += LogCallback;
        ImGui.SetUnityLogCallback( logCallback );
    }

    public static void LogCallback( string text )
    {
        Debug.Log( text );
    }

    private static void OnDestroy()
    {
        logCallback -= LogCallback;
        ImGui.ClearUnityLogCallback();
    }
}
