/*
 * Tag group whose buttons toggle independently, so several tags can be selected at once.
 */
using System.Collections.Generic;

public class ImGuiNonExclusiveTagGroup : ImGuiTagGroup{

    public ImGuiNonExclusiveTagGroup(string groupTitle, List<string> tagTexts) : base(groupTitle,tagTexts) {
    
        CreateTagButtons(tagTexts, groupTitle);
    }

    protected override void CreateTagButtons(List<string> tagTexts, string tagGroupName){
        foreach(string text in tagTexts){
            // Passing false lets a second click deselect the tag.
            ImGuiTagButton tagButton = new ImGuiTagButton(text,tagGroupName,false);
            tagButton.OnSelect += AddTag;
            tagButton.OnDeselect += RemoveTag;
            m_tagButtons.Add(tagButton);
        }
    }
}
