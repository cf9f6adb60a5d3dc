/*
 * Base for popups that list mods in a table. Its constructor derives the popup, scroll area, row,
 * preview and column sizes once from the reference resolution and the ImGui style. Subclasses may
 * pass their own relative column widths, and the row and preview heights then follow from the
 * first column. It also gives subclasses helpers to load preview images, draw a coloured mod-type
 * prefix, draw table headings and find column offsets.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public abstract class ModSelectPopup : EditorPopup
{
    /// <summary>
    /// Type labels shown after the coloured prefix in each row.
    /// </summary>
    protected Dictionary<PummelModType, string> m_modNameMapping = new()
    {
        { PummelModType.Minigame,  "  Minigame" },
        { PummelModType.Item,      "  Item" },
        { PummelModType.Board,     "  Board" },
        { PummelModType.BoardSpace,"  Board Space" },
    };

    //Size (dependent on relative sizes)
    protected readonly float m_bottomButtonHeight = 48f;
    /// <summary>
    /// The initial 92 is replaced in the constructor by 9/16 of the first column width.
    /// </summary>
    protected readonly int m_selectableOptionHeight = 92;
    protected readonly int m_spacingBetweenOptions;
    protected readonly float m_textVerticalOffset;
    protected readonly Vector2 m_previewImageSize;
    protected readonly int m_selectableOptionWidth;


    /// <summary>
    /// Popup size as a fraction of the editor's reference resolution.
    /// </summary>
    protected Vector2 m_relativePopupSize = new Vector2(0.6f, 0.8f);
    /// <summary>
    /// Overwritten in the constructor from m_relativePopupSize.
    /// </summary>
    protected Vector2 m_popupSize = new Vector2(1200, 968);
    protected Vector2 m_scrollAreaSize;

    //Table column sizes
    protected readonly int[] m_tableheadingSpacing;
    protected readonly int[] m_columnWidths;
    /// <summary>
    /// Default widths for three columns, as fractions of the scroll area width.
    /// </summary>
    readonly float[] m_relativeColumnWidths = new float[] { 0.18f, 0.18f, 0.64f };
    readonly int m_columnSpacing = 16;

    public ModSelectPopup(string title, float[] relativeColumnWidths = null)
    {
        m_title = title;

        if (relativeColumnWidths != null)
            m_relativeColumnWidths = relativeColumnWidths;

        m_popupSize = m_relativePopupSize * EditorSystem.Instance.m_referenceResolution;
        m_spacingBetweenOptions = (int)ImGui.GetStyleVec2(ImGuiStyleVar.ItemSpacing).y;

        m_scrollAreaSize.x = m_popupSize.x - ImGui.GetStyleFloat(ImGuiStyleVar.ScrollbarSize);
        m_selectableOptionWidth = (int)(m_scrollAreaSize.x - (2.5f * ImGui.GetStyleVec2(ImGuiStyleVar.ItemSpacing).x));

        // Each column gets its share of the scroll area width minus m_columnSpacing; with a scroll
        // width of 1000 and a share of 0.2, the first column is 184.
        m_columnWidths = m_relativeColumnWidths.Select(relWidth => { return (int)(relWidth * m_scrollAreaSize.x-m_columnSpacing); }).ToArray();

        // 0.5625 is 9/16, so rows and previews take a 16:9 shape: a 184-wide first column gives a
        // height of 103.
        m_selectableOptionHeight= (int)(0.5625f * m_columnWidths[0]);
        m_previewImageSize = new Vector2(m_columnWidths[0], m_selectableOptionHeight);
        m_textVerticalOffset = m_selectableOptionHeight/2 - ImGui.GetFontSize() / 2;

        List<int> headingStart = new();

        // Headings start at m_columnSpacing, and each next one adds a spacing plus the previous
        // column width; widths 184 and 264 give starts 16, 216 and 496.
        int currentStart = m_columnSpacing;
        headingStart.Add(currentStart);
        for (int i = 0; i < m_columnWidths.Length - 1; i++)
        {
            currentStart += m_columnSpacing + m_columnWidths[i];
            headingStart.Add(currentStart);
        }

        m_tableheadingSpacing = headingStart.ToArray();
    }

    /// <summary>
    /// Returns the shared MissingImage when the file does not exist or LoadImage cannot decode its
    /// bytes; otherwise a new texture sized by the decoded image.
    /// </summary>
    protected Texture2D LoadPreviewImage(string previewImagePath)
    {
        //Load asset preview image from disk
        if (File.Exists(previewImagePath))
        {
            //Read bytes
            using BinaryReader reader = new(File.OpenRead(previewImagePath));
            Texture2D image = new Texture2D(0, 0);
            if (image.LoadImage(reader.ReadAllBytes()))
            {
                return image;
            }
        }

        return EditorSystem.Instance.MissingImage;
    }

    /// <summary>
    /// Draws the type prefix in its type colour and keeps the cursor on the same line for the text
    /// that follows.
    /// </summary>
    protected void DrawModTypeIcon(PummelModType modType)
    {
        string modTypePrefix = EditorSystem.GetModPrefix(modType);
        Color modTypePrefixColor = EditorSystem.GetModPrefixColor(modType);

        ImGui.PushStyleColor(ImGuiCol.Text, modTypePrefixColor);
        ImGui.Text(modTypePrefix);
        ImGui.PopStyleColor(1);
        ImGui.SameLine();
    }

    protected void DrawTableHeadings(string[] headings, int[] spacing)
    {
        ImGui.SetWindowFontScale(1.25f);
        // Only as many headings as both arrays cover are drawn, each at its absolute x position.
        int length = Mathf.Min(headings.Length, spacing.Length);
        for (int i = 0; i < length; i++)
        {
            ImGui.ImGuiSetCursorPosX(spacing[i]);
            ImGui.Text(headings[i]);

            if(i <= length - 1)            
                ImGui.SameLine();
        }
        ImGui.SetWindowFontScale(1.0f);
        ImGui.Separator();
    }

    protected int GetColumnOffset(int columnIndex)
    {
        // Sum of the earlier column widths plus one spacing per earlier column; with widths 184
        // and 264, column 2 starts at 184 + 264 + 32 = 480.
        return m_columnWidths.Take(columnIndex).Sum() + columnIndex * m_columnSpacing;
    }


}
