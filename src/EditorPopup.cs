/// <summary>
/// Base class of the editor's popups. EditorPopupManager keeps them on a stack: Init runs once when
/// a popup is added, Draw every frame while it is the top popup (between the ImGui popup's Begin
/// and EndPopup) and Close once when it leaves the stack.
/// </summary>
public class EditorPopup
{
    /// <summary>
    /// Also the ImGui id of the popup, so two popups open at once need different titles.
    /// </summary>
    public string m_title = "Popup";

    /// <summary>
    /// True while ImGui has this popup open; set by EditorPopupManager.
    /// </summary>
    internal bool m_isOpenInImGui;

    public virtual void Init()
    {
    }

    public virtual void Draw()
    {
    }

    public virtual void Close()
    {
    }

    /// <summary>
    /// Ends the ImGui popup begun in Draw; call it only when the Begin call returned true.
    /// </summary>
    public void EndPopup()
    {
        ImGui.EndPopup();
    }

    /// <summary>
    /// A mod name becomes the name of the mod's folder: it must hold at least one letter or digit
    /// and only letters, digits, spaces, dots, underscores and dashes.
    /// </summary>
    public static bool IsValidModnameInput(string modName)
    {
        if (string.IsNullOrEmpty(modName))
        {
            return false;
        }

        bool hasLetterOrDigit = false;
        foreach (char c in modName)
        {
            bool isLetterOrDigit = (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9');
            if (!isLetterOrDigit && c != ' ' && c != '.' && c != '_' && c != '-')
            {
                return false;
            }
            hasLetterOrDigit |= isLetterOrDigit;
        }
        return hasLetterOrDigit;
    }
}
