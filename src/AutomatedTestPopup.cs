/*
 * Shows a modal popup that lists the test instances from AutomatedTestSystem, each as a name
 * button with a checkbox, and passes the checked tests to AutomatedTestSystem.RunTests when "Run
 * Tests" is pressed. Each checkbox state lives in m_testToggle at the same index as its test in
 * m_tests, and every test starts out checked. Clicking a name button only changes which row is
 * highlighted; it does not affect which tests run.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class AutomatedTestPopup : EditorPopup
{
    private List<IAutomatedTest> m_tests;
    private IAutomatedTest m_selectedTest;
    /// <summary>
    /// Index-aligned with m_tests and sized once in the constructor, so m_tests must keep its
    /// length afterwards or the lookups in Draw and OutputTestList go out of range.
    /// </summary>
    private bool[] m_testToggle;
    private Vector2 m_buttonSize = new Vector2(48, 32);

    public AutomatedTestPopup()
    {
        m_title = "\uF188  Automated Tests";
        m_tests = AutomatedTestSystem.CreateTestInstances();
        m_testToggle = new bool[m_tests.Count];
        for (int i = 0; i < m_testToggle.Length; i++)
        {
            m_testToggle[i] = true;
        }
    }

    public override void Draw()
    {
        bool open = true;
        var flags = ImGuiWindowFlags.AlwaysAutoResize | ImGuiWindowFlags.NoSavedSettings;
        // When the modal is not open the method returns without calling EndPopup, since End is
        // paired only with a Begin that succeeded.
        if (!ImGui.BeginPopupModal(m_title, ref open, flags))
        {
            return;
        }
        
        ImGui.SameLine();

        if (Button("\uF7D9 Run Tests", true, new Vector2(0, 32), false))
        {
            // EndPopup is called before the early return so the Begin/End pair stays balanced even
            // though the rest of the window is never drawn.
            EndPopup();
            ClosePopup();
            // Collects the tests whose toggle is set at the same index; with three tests and
            // toggles {true, false, true}, tests 0 and 2 are passed to RunTests.
            List<IAutomatedTest> selectedTests = new List<IAutomatedTest>();
            for (var index = 0; index < m_tests.Count; index++)
            {
                if (m_testToggle[index])
                {
                    selectedTests.Add(m_tests[index]);
                }
            }
            
            AutomatedTestSystem.RunTests(selectedTests);
            return;
        }

        ImGui.Separator();

        var totalSize = ImGui.GetWindowContentRegionMax() - ImGui.GetWindowContentRegionMin();

        var size = new Vector2(768, 512);
        
        ImGui.BeginChild("AutomatedTestsScrolling", size, false, ImGuiWindowFlags.AlwaysUseWindowPadding);

        // These two style vars are removed by the PopStyleVar(2) after the list, so both list
        // helpers must leave the style stack as they found it.
        ImGui.PushStyleVarVec2(ImGuiStyleVar.ItemSpacing, new Vector2(2f, 0f));
        ImGui.PushStyleVarVec2(ImGuiStyleVar.WindowPadding, new Vector2(4f, 4f));
        
        if (m_tests == null || m_tests.Count == 0)
        {
            DrawNoTestsAvailable();
        }
        else
        {
            OutputTestList();
        }
        
        ImGui.PopStyleVar(2);
        ImGui.EndChild();

        EndPopup();
    }

    public void ClosePopup()
    {
        EditorPopupManager.CloseTopPopup();
    }

    private void OutputTestList()
    {
        if (m_tests == null)
        {
            return;
        }

        for (var index = 0; index < m_tests.Count; index++)
        {
            IAutomatedTest test = m_tests[index];
            
            ImGui.GetStyleVec2(ImGuiStyleVar.WindowPadding, out Vector2 styleWindowPadding); // should be (4, 4)
            float contentWidth = ImGui.GetWindowContentRegionWidth();
            float usableWidth = contentWidth + (styleWindowPadding.x * 2);

            // The selected test's button uses the selected-text background colour, and the other
            // buttons use the scrollbar colour.
            if (m_selectedTest == test)
            {
                ImGui.PushStyleColor(ImGuiCol.Button, ImGui.GetStyleColorVec4(ImGuiCol.TextSelectedBg));
            }
            else
            {
                ImGui.PushStyleColor(ImGuiCol.Button, ImGui.GetStyleColorVec4(ImGuiCol.ScrollbarGrab));
            }
            
            ImGui.PushStyleColor(ImGuiCol.ButtonHovered, ImGui.GetStyleColorVec4(ImGuiCol.ScrollbarGrabHovered));
            ImGui.PushStyleVarVec2(ImGuiStyleVar.ButtonTextAlign, new Vector2(0f, 0.5f));
            ImGui.PushStyleVarVec2(ImGuiStyleVar.FramePadding, new Vector2(8f, 8f));

            string name = test.GetName();

            // The "##index" suffix gives every button its own ImGui ID even when two tests share a
            // name. The width leaves room for the checkbox: 8 units of gap plus 32 for the box.
            if (ImGui.Button(string.Format("{0}##{1}", name, index), new Vector2(contentWidth - 8 - 32, 36.0f)))
            {
                if (m_selectedTest == test)
                {
                    m_selectedTest = null;
                }
                else
                {
                    m_selectedTest = test;
                }
            }
            
            // Puts the checkbox at padding + usableWidth - 36; with padding 4 and a content width
            // of 700, usableWidth is 708 and the box lands at x = 676.
            ImGui.SameLine(styleWindowPadding.x + usableWidth - 36);
            m_testToggle[index] = ImGui.Checkbox(string.Format("##{0}", index), m_testToggle[index]);
            
            ImGui.Dummy(new Vector2(-1, 8));
            
            // Pops the two style vars and two colours pushed earlier in this iteration, so the
            // stacks stay balanced across rows.
            ImGui.PopStyleVar(2);
            ImGui.PopStyleColor(2);
        }
    }

    private void DrawNoTestsAvailable()
    {
        ImGui.PushStyleColor(ImGuiCol.Button, ImGui.GetStyleColorVec4(ImGuiCol.ScrollbarGrab));
        ImGui.PushStyleColor(ImGuiCol.ButtonHovered, ImGui.GetStyleColorVec4(ImGuiCol.ScrollbarGrabHovered));
        ImGui.PushStyleVarVec2(ImGuiStyleVar.ButtonTextAlign, new Vector2(0f, 0.5f));
        ImGui.Button("No Tests Available", new Vector2(-1, 32));
        ImGui.PopStyleVar(1);
        ImGui.PopStyleColor(2);
    }
    
    /// <summary>
    /// Active buttons use the scrollbar colour and inactive ones the menu-bar background. Both
    /// colours are popped before the optional SameLine, which keeps the next item on the same row.
    /// </summary>
    private bool Button(string icon, bool active, Vector2 size, bool sameLine = true)
    {
        if (active)
        {
            ImGui.PushStyleColor(ImGuiCol.Button, ImGui.GetStyleColorVec4(ImGuiCol.ScrollbarGrab));
            ImGui.PushStyleColor(ImGuiCol.ButtonHovered, ImGui.GetStyleColorVec4(ImGuiCol.ScrollbarGrabHovered));
        }
        else
        {
            ImGui.PushStyleColor(ImGuiCol.Button, ImGui.GetStyleColorVec4(ImGuiCol.MenuBarBg));
            ImGui.PushStyleColor(ImGuiCol.ButtonHovered, ImGui.GetStyleColorVec4(ImGuiCol.ScrollbarGrabHovered));
        }

        bool result = ImGui.Button(icon, size);
        
        ImGui.PopStyleColor(2);

        if (sameLine)
        {
            ImGui.SameLine();
        }
        
        return result;
    }
}
