/*
 * Defines board modifiers, each identified by a local ID that GameModifier adds to its type's base
 * offset. Most only supply an ID. The others hook board events: one doubles the game speed on the
 * board but not in minigames, one turns every hit into a kill, and one keeps a random chest cost.
 */
using System;

public class Modifier_BigHead : BoardModifier
{
    protected override int GetModifierID()
    {
        return 6;
    }
}
public class Modifier_BloodBath : BoardModifier
{
    protected override int GetModifierID()
    {
        return 7;
    }
}
public class Modifier_BoardDoubleTime : BoardModifier
{
    protected override int GetModifierID()
    {
        return 3;
    }
    public override void BoardPreInitialize(GameBoardController controller)
    {
        // Game speed is doubled for the board. Entering a minigame sets it back to 1, returning to
        // the board sets it to 2 again, and destroying the modifier restores 1 so normal speed
        // does not depend on the current phase.
        UnityEngine.Time.timeScale = 2;
    }
    public override void OnBoardEnterMinigame()
    {
        UnityEngine.Time.timeScale = 1;
    }
    public override void OnBoardReturnFromMinigame()
    {
        UnityEngine.Time.timeScale = 2;
    }
    public override void OnDestroy()
    {
        UnityEngine.Time.timeScale = 1;
    }
}
public class Modifier_FakeChests : BoardModifier
{
    protected override int GetModifierID()
    {
        return 8;
    }
}
public class Modifier_OneHitKill : BoardModifier
{
    protected override int GetModifierID()
    {
        return 5;
    }
    public override void OnApplyDamage(BoardPlayer target, ref DamageInstance d)
    {
        // Setting the damage to the target's current local health removes all of it in a single
        // hit, whatever the original damage was.
        d.damage = target.LocalHealth;
    }
}
public class Modifier_Pinata : BoardModifier
{
    protected override int GetModifierID()
    {
        return 9;
    }
}
public class Modifier_RandomChestCost : BoardModifier
{
    /// <summary>
    /// The cost stays at 40 until GenerateRandomChestCost is first called.
    /// </summary>
    private int m_lastRandomValue = 40;
    private int m_minCost = 5;
    private int m_maxCost = 80;
    public void GenerateRandomChestCost()
    {
        // The int Range excludes its upper bound, so the + 1 makes 80 reachable; costs range from
        // 5 to 80 inclusive.
        m_lastRandomValue = UnityEngine.Random.Range(m_minCost, m_maxCost + 1);
    }
    public int GetLastChestCost()
    {
        return m_lastRandomValue;
    }
    protected override int GetModifierID()
    {
        return 10;
    }
}
