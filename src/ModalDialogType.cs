/// <summary>
/// The kind of a modal dialog; its value indexes the dialog's type icons.
/// </summary>
public enum ModalDialogType
{
	Info,
	Warning,
	Error,
	Loading
}
