/*
 * Clickable ImGui tag that tracks its own selection and reports each change through OnSelect or
 * OnDeselect, passing its tag text. DrawTag paints a rounded rectangle with the label, rewinds the
 * cursor and lays an invisible button of the same size over it to catch clicks. Hover is read
 * after that button and colours the following draw. Tag groups call DrawTag in sequence and use
 * GetTagSize and CanFitOnSameLine to wrap rows.
 */
using UnityEngine;

public class ImGuiTagButton{

    private readonly string m_tagText;
    private string m_currentDisplayText;
    private readonly string m_selectedDisplayText;
    private readonly string m_unselectedDisplayText;
    private Vector2 m_tagSize;
    private readonly bool m_mutuallyExclusive;
    private readonly string m_tagGroupName;
    private bool m_isSelected = false;
    private bool m_isHovered = false;
    Color m_emptyColor = ImGui.GetStyleColorVec4(ImGuiCol.WindowBg);
    Color m_colorLevel1 = new Color(40.0f/255.0f,50.0f /255.0f,80.0f /255.0f);
    Color m_colorLevel2 = new Color(51.0f /255.0f,93.0f /255.0f,184.0f /255.0f);
    Color m_colorLevel3 = new Color(70.0f /255.0f,100.0f /255.0f,255.0f /255.0f);
    Color m_unselectedColor;
    Color m_selectedColor;
    Color m_hoveredColor;
    Color m_currentFillColor;

    public System.Action<string> OnSelect;
    public System.Action<string> OnDeselect;
    public ImGuiTagButton(string tagText,string tagGroupName,bool isMutuallyExclusive){

        if(isMutuallyExclusive){
            m_unselectedColor = m_colorLevel1;
        }else{
            m_unselectedColor = m_emptyColor;
        }
        m_selectedColor = m_colorLevel2;
        m_hoveredColor = m_colorLevel3;
        m_mutuallyExclusive = isMutuallyExclusive;
        m_tagText = tagText;
        m_tagGroupName = tagGroupName;
        m_unselectedDisplayText = "    " + m_tagText + "   ";
        // The selected label drops the padding and adds a leading glyph, so the two labels differ
        // in width.
        m_selectedDisplayText = "\uF00C " + m_tagText;
        
        m_currentDisplayText = m_unselectedDisplayText;
        m_currentFillColor = m_unselectedColor;
    }

    public void Select(){
        m_isSelected = true;
        m_currentDisplayText = m_selectedDisplayText;
        m_currentFillColor = m_selectedColor;
        OnSelect?.Invoke(m_tagText);
    }
    public void Deselect(){
        m_isSelected = false;
        m_currentDisplayText = m_unselectedDisplayText;
        m_currentFillColor = m_unselectedColor;
        OnDeselect?.Invoke(m_tagText);
    }

    public void DrawTag(){
        // The size is measured once, from whichever label is current at the first draw, and reused
        // afterwards, so the clickable area keeps its width when the label changes.
        if(m_tagSize == Vector2.zero){
            m_tagSize = ImGui.CalcTextSize(m_currentDisplayText);
        }
        Vector2 cursorPos = ImGui.GetCursorPos();

        Color tagBorderColor = new Color(50.0f /255.0f,50.0f /255.0f,116.0f /255.0f,1.0f);
        tagBorderColor = new Color(0.1f,0.1f,0.1f,1.0f);
        // Tab style colours are read again on every draw and replace the colours set in the
        // constructor.
        m_unselectedColor = ImGui.GetStyleColorVec4(ImGuiCol.Tab);
        m_selectedColor = ImGui.GetStyleColorVec4(ImGuiCol.TabActive);
        m_hoveredColor = ImGui.GetStyleColorVec4(ImGuiCol.TabHovered);


        // Hover wins over selection, so a hovered selected tag shows the hover colour.
        m_currentFillColor = m_isHovered ? m_hoveredColor : m_isSelected ? m_selectedColor : m_unselectedColor;
        ImGui.RectEmpty(m_tagSize,m_currentFillColor , tagBorderColor, 16f);
        ImGui.Text(m_currentDisplayText);
        ImGui.SameLine(0);

        // Rewinding to the saved position makes the invisible button cover the rectangle and text
        // just drawn.
        ImGui.ImGuiSetCursorPos(cursorPos);
        
        // The ID joins tag text and group name, so the same text in two groups gives distinct
        // ImGui IDs.
        if(ImGui.InvisibleButton("##tag"+m_tagText+m_tagGroupName,m_tagSize)){
            if(!m_isSelected){
                Select();
            }else{
                // A mutually exclusive tag ignores clicks while selected; only its group can
                // deselect it.
                if(!m_mutuallyExclusive){
                    Deselect();
                }
            }
            
        }
        m_isHovered = ImGui.IsItemHovered(ImGuiHoveredFlags.AnyWindow);
    }

    public bool CanFitOnSameLine(float lineWidth,float occupiedWidth){
        // The check is strictly greater, and before the first draw the size is zero, so any
        // remaining space counts as fitting.
        return lineWidth - occupiedWidth > m_tagSize.x;
    }

    public Vector2 GetTagSize(){
        return m_tagSize;
    }

    public string GetTagText(){
        return m_tagText;
    }

    public bool IsSelected(){
        return m_isSelected;
    }
}
