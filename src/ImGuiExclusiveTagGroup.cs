using System.Collections.Generic;

/// <summary>
/// Single-select tag group with an extra "All" tag that is selected at first.
/// </summary>
public class ImGuiExclusiveTagGroup : ImGuiTagGroup{
    /// <summary>
    /// The padding is part of the tag text; ShouldFilterOut compares against this exact string.
    /// </summary>
    private readonly string m_allTagText = " All  ";
    public ImGuiExclusiveTagGroup(string groupTitle, List<string> tagTexts) : base(groupTitle,tagTexts) {

        // Inserts into the caller's list, so the caller's list gains the All entry.
        tagTexts.Insert(0, m_allTagText);
        CreateTagButtons(tagTexts, groupTitle);
    }

    protected override void CreateTagButtons(List<string> tagTexts, string tagGroupName){
        foreach(string text in tagTexts){
            ImGuiTagButton tagButton = new ImGuiTagButton(text,tagGroupName,true);
            tagButton.OnSelect += AddTag;
            tagButton.OnDeselect += RemoveTag;
            m_tagButtons.Add(tagButton);
        }
        // Selecting "All" runs AddTag, so m_selectedTags starts with it.
        ImGuiTagButton allButton = m_tagButtons.Find(t => t.GetTagText() == m_allTagText);
        allButton?.Select();
    }

    /// <summary>
    /// Adds the new tag, then deselects the one other selected button, which keeps exactly one
    /// selection.
    /// </summary>
    protected override void AddTag(string tagText){
        base.AddTag(tagText);
        ImGuiTagButton selectedButton = m_tagButtons.Find(t => t.IsSelected() && t.GetTagText() != tagText);
        selectedButton?.Deselect();
    }
    protected override void RemoveTag(string tagText){
        base.RemoveTag(tagText);
    }
    
    /// <summary>
    /// Returns true if the given tags should not display. This function should be used to filter inactive tags
    /// </summary>
    /// <returns>false if the number of tags are 0 or more than 1 or if the selected tags includes the given tags</returns>
    public override bool ShouldFilterOut(List<string> tags){
        // With "All" selected, nothing is filtered out.
        if(m_selectedTags.Contains(m_allTagText)){
            return false;
        }
        return base.ShouldFilterOut(tags);
        
    }
}
