/// <summary>
/// The answers a modal dialog offers: none, a single continue, or yes and no.
/// </summary>
public enum ModalDialogInputType
{
	None,
	Continue,
	YesNo
}
