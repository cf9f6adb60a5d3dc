/*
 * Edits a text object: its multiline content, font, color, size, text area, alignment and styles,
 * plus optional outline and shadow settings. Most values are copied out of ModText, edited and
 * assigned back. ApplySettings(false) is called once at the end, so all changes from this draw are
 * pushed together.
 */
using UnityEngine;
using ModSystem;
using ImGuiNET;
using TMPro;

public class ModTextInspector : ModInspector
{
    /// <summary>
    /// The target is re-cast at the start of each draw, so this field holds the object that was
    /// inspected last.
    /// </summary>
    private ModText modText;

    public void OnInspector( ModReflectedType component )
    {
        modText = ( ModText )component.GetTarget();

        string newText = modText.Text;
        // The text box is six font lines tall plus 8 pixels; with a 16 pixel font that is 104
        // pixels.
        ModEditorGui.InputTextMultiline( "Text", ref newText, "", new Vector2( 0, ImGui.GetFontSize() * 6 + 8 ), true );
        modText.Text = newText;

        ImGui.Separator();

        modText.Font = ( ModTextFont )ModEditorGui.InputEnum( "Font", typeof( ModTextFont ), ( int )modText.Font, true, m_ignoreEnumFont );

        ModEditorGui.DrawValue( "Color", component );
        ModEditorGui.DrawValue( "FontSize", component );

        Vector2 size = modText.Size;
        ModEditorGui.InputVec2( "Text Area", ref size, false );
        modText.Size = size;

        // Alignment is edited as an int, and the parallel value and icon arrays supply the
        // choices: entry i of each belongs to the same button.
        int curHorizontalIndex = ( int )modText.HorizontalAlignment;
        curHorizontalIndex = ModEditorGui.InputHorizontalRadioButton( "Text Alignment", curHorizontalIndex, m_horizontalAlignValues, m_horizontalAlignNames );
        modText.HorizontalAlignment = ( HorizontalAlignmentOptions )curHorizontalIndex;


        // Font styles combine as flags, so Bold and Italic together are stored as one int with
        // both bits set.
        int curFontStyleIndex = ( int )modText.FontStyles;
        curFontStyleIndex = ModEditorGui.InputHorizontalFlagsRadioButton( "Font Styles", curFontStyleIndex,
            m_fontStyleValues, m_fontStyleNames );
        modText.FontStyles = ( FontStyles )curFontStyleIndex;

        ModEditorGui.DrawValue( "Outline", component );
        if ( modText.Outline )
        {
            ImGui.Indent( 32 );
            ModEditorGui.DrawValue( "OutlineColor", component );
            // The outline thickness slider runs from 0 to 1, while the shadow offsets below run
            // from -1 to 1 so the shadow can fall on either side.
            modText.OutlineThickness = ModEditorGui.InputSliderFloat( "Thickness", modText.OutlineThickness, 0.0f, 1.0f );
            ImGui.Unindent( 32 );
        }

        ModEditorGui.DrawValue( "Shadow", component );
        if ( modText.Shadow )
        {
            ImGui.Indent( 32 );
            ModEditorGui.DrawValue( "ShadowColor", component );
            modText.ShadowOffsetX = ModEditorGui.InputSliderFloat( "Offset X", modText.ShadowOffsetX, -1.0f, 1.0f );
            modText.ShadowOffsetY = ModEditorGui.InputSliderFloat( "Offset Y", modText.ShadowOffsetY, -1.0f, 1.0f );
            modText.ShadowSoftness = ModEditorGui.InputSliderFloat( "Softness", modText.ShadowSoftness, 0.0f, 1.0f );
            ImGui.Unindent( 32 );
        }

        // ApplySettings runs on every draw of the inspector, whether or not any value changed.
        modText.ApplySettings( false );
    }

    /// <summary>
    /// Each name array and its value array must keep the same length and order, because name i
    /// labels value i.
    /// </summary>
    private string[] m_horizontalAlignNames = new string[] { "\uF036", "\uF037", "\uF038", "\uF039" };
    private int[] m_horizontalAlignValues = new int[] { ( int )HorizontalAlignmentOptions.Left, ( int )HorizontalAlignmentOptions.Center, ( int )HorizontalAlignmentOptions.Right, ( int )HorizontalAlignmentOptions.Justified };

    private string[] m_fontStyleNames = new string[] { "\uF032", "\uF0CD", "\uF033", "\uF0CC" };
    private int[] m_fontStyleValues = new int[] { ( int )FontStyles.Bold, ( int )FontStyles.Underline, ( int )FontStyles.Italic, ( int )FontStyles.Strikethrough };

    private static readonly int[] m_ignoreEnumFont = new int[] { ( int )ModTextFont.Merriweather };
}
