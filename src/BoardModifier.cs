using UnityEngine;

/// <summary>
/// A rule change that a board game can be played with (double time, one-hit kills …). The board
/// calls its hooks before it starts, around each minigame and on every damage dealt.
/// </summary>
public abstract class BoardModifier : MonoBehaviour
{
    /// <summary>
    /// The modifier's number, as in BoardModifierID.
    /// </summary>
    protected abstract int GetModifierID();

    public BoardModifierID ModifierID
    {
        get { return (BoardModifierID)GetModifierID(); }
    }

    public virtual void BoardPreInitialize(GameBoardController controller)
    {
    }

    public virtual void OnBoardEnterMinigame()
    {
    }

    public virtual void OnBoardReturnFromMinigame()
    {
    }

    /// <summary>
    /// May change a damage before the target takes it.
    /// </summary>
    public virtual void OnApplyDamage(BoardPlayer target, ref DamageInstance d)
    {
    }

    public virtual void OnDestroy()
    {
    }
}
