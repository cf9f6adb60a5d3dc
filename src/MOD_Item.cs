/// <summary>
/// Gives mods an item base. The game's Setup, Use and Unequip overrides forward to empty virtual
/// hooks that mod items override, and the class exposes the owning player and a pass-through
/// Finish.
/// </summary>
[ModAPI]
public class MOD_Item : Item
{
    public override void Setup()
    {
        base.Setup();
        MOD_OnSetup();

        // The network state is set to Setup only after the mod hook has run.
        SetNetworkState(ItemState.Setup);
    }

    protected override void Use(int seed)
    {
        base.Use(seed);
        MOD_OnUse(seed);
    }

    public override void Unequip(bool endingTurn)
    {
        // The mod hook runs before the base unequip logic.
        MOD_OnUnEquip(endingTurn);
        base.Unequip(endingTurn);
    }


    #region API
    [ModAPI]
    public GamePlayer MOD_Player => base.player;

    [ModAPI]
    public void MOD_Finish(bool relay)
    {
        base.Finish(relay);
    }

    #region Overrides
    [ModAPI]
    public virtual void MOD_OnSetup()
    {
    }

    [ModAPI]
    public virtual void MOD_OnUse(int seed)
    {
    }

    [ModAPI]
    public virtual void MOD_OnUnEquip(bool endingTurn)
    {
    }
    #endregion
    #endregion
}
