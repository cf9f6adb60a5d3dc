/// <summary>
/// The player types the minigame settings' "Player Type" combo offers; twin-stick is chosen
/// through the movement settings instead.
/// </summary>
public enum ModSettingsPlayerType
{
    ThirdPerson,
    TopDown
}
