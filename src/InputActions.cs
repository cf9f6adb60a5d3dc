/// <summary>
/// The ids of the input actions that players read through Rewired. Accept, Cancel, Action1 and
/// Action2 are the ids InteractionDialogButton gives its glyphs; UITabRight there is 9.
/// </summary>
public static class InputActions
{
    public const int Horizontal = 0;
    public const int Vertical = 1;
    public const int Accept = 23;
    public const int Cancel = 27;
    public const int Action1 = 34;
    public const int LookHorizontal = 5;
    public const int LookVertical = 6;
    public const int ThirdPersonLookHorizontal = 7;
    public const int ThirdPersonLookVertical = 8;
    public const int UseItemShoot = 14;
    public const int UINext = 10;
    public const int UIPrevious = 11;
    public const int MouseMoveDummyAction = 12;
    public const int Action2 = 33;
}
