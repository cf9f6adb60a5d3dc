/// <summary>
/// Button of a lobby slot (customize, back from appearance); it hands its event to the UIController
/// like any menu button.
/// </summary>
public class LobbySlotButton : BasicButton
{
}
