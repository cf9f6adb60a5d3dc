using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Base group holding tag buttons and the selected tag texts; subclasses create the buttons.
/// </summary>
public class ImGuiTagGroup{
    private readonly string m_groupTitle;
    private bool m_isEnabled = true;
    protected readonly List<ImGuiTagButton> m_tagButtons = new List<ImGuiTagButton>();
    /// <summary>
    /// Filled only through the OnSelect and OnDeselect callbacks of the buttons.
    /// </summary>
    protected readonly List<string> m_selectedTags = new List<string>();
    /// <summary>
    /// The tag list is ignored here; subclasses build the buttons in their own constructors.
    /// </summary>
    public ImGuiTagGroup(string groupTitle, List<string> tagTexts){
        m_groupTitle = groupTitle;
    }

    protected virtual void CreateTagButtons(List<string> tagTexts,string tagGroupName){
        
    }

    protected virtual void AddTag(string tagText){
        m_selectedTags.Add(tagText);
    }
    protected virtual void RemoveTag(string tagText){
        m_selectedTags.Remove(tagText);
    }

    public List<string> GetSelectedTags(){
        // Returns the live list, not a copy.
        return m_selectedTags;
    }

    public bool ContainsSelectedTag(string tagName){
        return m_selectedTags.Contains(tagName);
    }

    /// <summary>
    /// Returns true if the given tags should not display. This function should be used to filter inactive tags
    /// </summary>
    /// <returns>false if the number of tags are 0 or more than 1 or if the selected tags includes the given tags</returns>
    public virtual bool ShouldFilterOut(List<String> tags){
        foreach(string tag in m_selectedTags){
            if(!tags.Contains(tag)){
                return true;
            }
        }
        return false;
    }

    public void DrawTagGroup(float containerWidth){
        
        if(!m_isEnabled){
            return;
        }

        ImGui.Text(m_groupTitle);
        // As long as you can draw text, draw the first instance of the tag button on the same line
        float paddingWidth = ImGui.GetStyleVec2(ImGuiStyleVar.ItemSpacing).x;
        // Starts at one spacing width; each button then adds its width plus one spacing.
        float currentWidth = paddingWidth;

        for(int i = 0;i < m_tagButtons.Count;i++){
            m_tagButtons[i].DrawTag();
            //The buttons will be drawn in position non-reliant way so draw them on one line as we're drawing the buttons in order
            //Adjust for width each time and check if it's going to overflow on the next button. If it will, disable ImGui.SameLine()
            currentWidth += m_tagButtons[i].GetTagSize().x + paddingWidth;
            // Measures the next button before placing it on this line; otherwise the width count
            // resets for a new row.
            if(i != m_tagButtons.Count - 1 && m_tagButtons[(i+1)].CanFitOnSameLine(containerWidth,currentWidth)){
                ImGui.SameLine(0);
            }else{
                currentWidth = paddingWidth;
            }
        }
        
        ImGui.Separator();
    }

    public void SetEnabled(bool b){
        m_isEnabled = b;
    }

    public bool IsEnabled(){
        return m_isEnabled;
    }
}
