/// <summary>
/// The icon a MessagePopup shows before its text.
/// </summary>
public enum MessagePopupType
{
    Message,
    Warning,
    Error
}
