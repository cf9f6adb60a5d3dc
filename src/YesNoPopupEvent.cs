/// <summary>
/// Callback that receives a popup result as an int.
/// </summary>
public delegate void YesNoPopupEvent(int result);
