using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The relay test screen: UnityRelayTestUI with the input field its join code is typed into.
/// </summary>
public static partial class Scenes
{
    public const string RelayTestScene = "UnityRelayTest";

    private static void BuildRelayTest()
    {
        GameObject canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();

        GameObject input = new GameObject("JoinCodeInput");
        input.transform.SetParent(canvas.transform, false);
        InputField joinCodeInput = input.AddComponent<InputField>();

        UnityRelayTestUI ui = canvas.AddComponent<UnityRelayTestUI>();
        SetField(ui, "m_joinCodeInput", joinCodeInput);
    }
}
