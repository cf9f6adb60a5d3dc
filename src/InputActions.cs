/// <summary>
/// The ids of the input actions that players read through Rewired.
/// </summary>
public static class InputActions
{
    public const int Horizontal = 0;
    public const int Vertical = 1;
    public const int Accept = 2;
    public const int Cancel = 3;
    public const int Action1 = 4;
    public const int LookHorizontal = 5;
    public const int LookVertical = 6;
    public const int ThirdPersonLookHorizontal = 7;
    public const int ThirdPersonLookVertical = 8;
    public const int UseItemShoot = 9;
    public const int UINext = 10;
    public const int UIPrevious = 11;
    public const int MouseMoveDummyAction = 12;
    public const int Action2 = 13;
}
