/// <summary>
/// The bones of the player's character that cosmetics and held items attach to.
/// </summary>
public enum PlayerBone
{
    Hips = 0,
    Spine = 1,
    Spine1 = 2,
    Head = 3,
    LeftForeArm = 4,
    LeftHand = 5,
    RightForeArm = 6,
    RightHand = 7,
}
