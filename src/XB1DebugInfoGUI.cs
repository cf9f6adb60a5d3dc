/*
 * Draws an IMGUI debug overlay in development builds, with a mode that picks which extra windows
 * appear. Update copies GameManager.DEBUGGING into the GUI feature flags. While an input-logging
 * mode is active, Update also records pressed controller elements into capped history lists, and
 * it reads a button chord on player 0 to cycle modes or toggle visibility. OnGUI scales a
 * 1920x1080 layout to the screen, lazily builds a translucent window style from the texture made
 * in Start, and draws windows through DrawDebugWindow, which hands out window IDs that restart at
 * zero each pass.
 */
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using Rewired.UI;
using TMPro;

public class XB1DebugInfoGUI : MonoBehaviour
{
    private enum XB1DebugGUIModes
    {
        None,
        UserInfo,
        InputLogging,
        MultiplayerInfo,
        Other,
        Ruleset,
        Rewired,
        
        /// <summary>
        /// COUNT marks the end for wrap-around in IncrementMode and is never itself a mode.
        /// </summary>
        COUNT
    }
    private XB1DebugGUIModes m_mode = XB1DebugGUIModes.UserInfo;

    private bool m_isVisible = true;

    //used to scale our box to account for varying resolution.
    private Vector2 nativeSize = new Vector2(1920f, 1080);

    //Default width of the debug window on the right side of the screen
    private int m_defaultWindowWidth = 400;

    /// <summary>
    /// Shared cap for both input histories, passed to AddLog.
    /// </summary>
    private readonly int m_maxInputLogEntries = 35;

    private readonly List<string> m_rewiredHistoryLog = new List<string>();
    private readonly List<string> m_GXDKHistoryLog = new List<string>();

    private int m_currentWindowIndex;

    private Texture2D m_backgroundTex;

    private GUIStyle m_windowStyle;

    void Start()
    {
        // A 1x1 white texture at 60% alpha, later used as the window background.
        m_backgroundTex = new Texture2D(1, 1, TextureFormat.RGBA32, false);
        m_backgroundTex.SetPixel(0, 0, new Color(1f, 1f, 1f, 0.6f));
        m_backgroundTex.Apply();
    }

    void Update()
    {
        // In non-development builds this returns before the feature flags are touched.
        if (!Debug.isDebugBuild)
            return;

        //feature flags
        GameManager.ISDEBUIGGUIENABLED = GameManager.DEBUGGING;
        // Both flags are overwritten every frame from DEBUGGING, so setting them elsewhere lasts
        // only until the next Update.
        GameManager.SHOW_MULTIPLAYER_DEBUG_UI = GameManager.DEBUGGING;

        if (!GameManager.DEBUGGING)
            return;

        // Input is only recorded in the two modes that display a log.
        if(m_mode == XB1DebugGUIModes.InputLogging || m_mode == XB1DebugGUIModes.Rewired)
        {
            // Returns one entry per controller element pressed down this frame, each becoming one
            // log line.
            System.Collections.ObjectModel.ReadOnlyCollection<ControllerPollingInfo> list = ReInput.controllers.polling.PollAllControllersForAllElementsDown();

            foreach (ControllerPollingInfo reLog in list)
            {
                AddRewiredLog($"Joystick {reLog.controllerId} | Element ID: {reLog.elementIdentifierId} ({reLog.elementIdentifierName})");
            }

            foreach (string edLog in GetGXDKLogs())
            {
                AddGXDKLog(edLog);
            }
        }
        
        Player player = ReInput.players.GetPlayer(0);

        // Both UI buttons must be held, then a Debug press cycles the mode, or a Debug2 press
        // toggles window visibility.
        if (player.GetButton(InputActions.UINext) && player.GetButton(InputActions.UIPrevious))
        {
            if (player.GetButtonDown("Debug"))
            {
                IncrementMode();
            }
            else if (player.GetButtonDown("Debug2"))
            {
                m_isVisible = !m_isVisible;
            }
        }
    }

    private void IncrementMode()
    {
        int nextValue = (int)m_mode;
        nextValue++;
        // Example: from Rewired (6) the next value is 7, equal to COUNT, so it wraps to None (0).
        if (nextValue >= (int)XB1DebugGUIModes.COUNT)
            nextValue = 0;

        m_mode = (XB1DebugGUIModes)nextValue;
    }

    private void InitializeStyle()
    {
        // Setting the skin to null restores Unity's default skin before its Window style is taken
        // and given the translucent background.
        GUI.skin = null;
        m_windowStyle = GUI.skin.GetStyle("Window");
        m_windowStyle.normal.background = m_backgroundTex;
    }

    public void OnGUI()
    {
        if (!Debug.isDebugBuild)
            return;

        // Style setup happens here because GUI.skin can only be read inside OnGUI.
        if (m_windowStyle == null)
        {
            InitializeStyle();
        }

        // GUI.Window needs a distinct ID per window; restarting at 0 keeps each window's ID stable
        // between passes.
        m_currentWindowIndex = 0;

        // Example: on a 1280x720 screen both factors are about 0.667, so a window at x 1200 draws
        // at about x 800.
        Vector3 scale = new Vector3(Screen.width / nativeSize.x, Screen.height / nativeSize.y, 1.0f);
        GUI.matrix = Matrix4x4.TRS(new Vector3(0,0,0), Quaternion.identity, scale);

        if (GameManager.DEBUGGING && GameManager.ISDEBUIGGUIENABLED)
        {
            if (GUI.Button(new Rect(0f, 0f, 500f, 20f), "Next"))
            {
                IncrementMode();
            }

            // Mode None hides this help window; UserInfo, MultiplayerInfo and Other show only it.
            if(m_mode != XB1DebugGUIModes.None)
            {
                string info = $"<color=orange>Hold LT + RT then press the right stick</color> to cycle debug UI modes."
                    + $"\n<color=orange>Hold LT + RT then press the left stick</color> to toggle visibility of debug UI."
                    + $"\nCurrent mode: <color=yellow>{m_mode}</color>"
                    + $"\nVisible UI: {(m_isVisible ? "<color=lime>" : "<color=red>")}{m_isVisible}</color>";

                DrawDebugWindow(new Rect(0f, 20f, 500f, 85f), $"== Debug Info ==", info);
            }

            if(m_isVisible)
            {
                switch (m_mode)
                {
                    case XB1DebugGUIModes.None:
                    case XB1DebugGUIModes.UserInfo:
                    case XB1DebugGUIModes.MultiplayerInfo:
                    case XB1DebugGUIModes.Other:
                        break;
                    case XB1DebugGUIModes.InputLogging:
                        DrawDebugWindow(new Rect(1200, 0, m_defaultWindowWidth, 600), $"== Rewired Input Log ==", GenerateLogString(m_rewiredHistoryLog));
                        // The GXDK log is drawn at the left, below the help window.
                        DrawDebugWindow(new Rect(0, 60, m_defaultWindowWidth, 600), $"== GXDK Input Log ==", GenerateLogString(m_GXDKHistoryLog));
                        break;
                    case XB1DebugGUIModes.Ruleset:
                        // Fills the right edge: x = 1920 - 400 = 1520, full 1080 height.
                        DrawDebugWindow(new Rect(nativeSize.x - m_defaultWindowWidth, 0, m_defaultWindowWidth, nativeSize.y), $"== Active Ruleset ==", GameManager.RulesetManager.ActiveRuleset.ToString());
                        break;
                    case XB1DebugGUIModes.Rewired:
                        
                        // Offset is 1520, so the 300-wide info window spans 1220..1520, just left
                        // of the log window.
                        float offset = nativeSize.x - m_defaultWindowWidth;
                        DrawDebugWindow(new Rect(offset - 300, 0, 300, 800), $"== Rewired Info ==", GeneratePCRewiredInfoString());
                        DrawDebugWindow(new Rect(nativeSize.x - m_defaultWindowWidth, 0, m_defaultWindowWidth, 600), $"== Rewired Input Log ==", GenerateLogString(m_rewiredHistoryLog));
                        break;
                    default:
                        break;
                }
            }
        }
    }

    private void DrawDebugWindow(Rect rect, string title, string content)
    {
        // The label rect is relative to the window: 10 in, 20 down for the title, and 20 narrower.
        Rect textArea = rect;
        textArea.width -= 20;
        textArea.x = 10;
        textArea.y = 20;

        GUI.backgroundColor = new Color(0f, 0f, 0f, 1f);
        GUI.Window(m_currentWindowIndex, rect, i => { GUI.Label(textArea, content); }, title, m_windowStyle);

        // Incremented after each call so the next window gets the next ID.
        m_currentWindowIndex++;
    }

    public string GeneratePCRewiredInfoString()
    {
        string info = "";
        info += $"System player is id: {ReInput.players.SystemPlayer.id}\n";

        info += "\n";

        // Lists only players holding at least one joystick.
        for (int i = 0; i < ReInput.players.playerCount; i++)
        {
            if(ReInput.players.GetPlayer(i).controllers.joystickCount > 0)
            {
                info += $"<color=yellow>Rewired player {i} has controller</color>\n";
            }
        }

        info += "-------------\n";

        info += "Connected Joysticks\n";

        for (int i = 0; i < ReInput.controllers.joystickCount; i++)
        {
            var joystick = ReInput.controllers.Joysticks[i];
            info += $"  <color=cyan>ID: {joystick.id}</color>\n    Name: {joystick.name}\n    Enabled: {joystick.enabled}\n";
        }

        info += "\n";

        info += "-------------\n";

        info += "Controller Ownership\n";

        // The false argument is passed as-is to GetPlayers; every controller of each returned
        // player is listed.
        foreach(Player player in ReInput.players.GetPlayers(false))
        {
            foreach(var item in player.controllers.Controllers)
            {
                info += $"  Player {player.id} owns controller id {item.id}.\n  {item.name}, {item.type}\n";
            }
        }

        return info;

    }

    private string GenerateLogString(List<string> list)
    {
        string log = "";

        foreach(string item in list)
        {
            log += item + "\n";
        }

        return log;
    }

    public void AddLog(List<string> list, string line, int maxEntries = 100)
    {
        // One line is removed only once the count exceeds maxEntries, so with 35 the list levels
        // off at 36 lines and drops the oldest per add.
        if(list.Count > maxEntries)
        {
            list.RemoveAt(0);
        }

        list.Add(line);
    }

    public void AddGXDKLog(string line)
    {
        AddLog(m_GXDKHistoryLog, line, m_maxInputLogEntries);
    }

    public void AddRewiredLog(string line)
    {
        AddLog(m_rewiredHistoryLog, line, m_maxInputLogEntries);
    }

    //returns a list of xdk logs
    private static List<string> GetGXDKLogs()
    {
        // Returns a new empty list on each call, so the GXDK log loop in Update adds nothing.
        List<string> HistoryLog = new List<string>();

        return HistoryLog;
    }
    
}
