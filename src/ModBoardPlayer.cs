using ModSystem.Logic;
using UnityEngine;

/// <summary>
/// The component on a board player's piece that mod logic sees: events a board mod raises for a
/// player name it as their source, and actions that target it reach its BoardPlayer.
/// </summary>
public class ModBoardPlayer : MonoBehaviour, IEventReceiver
{
    /// <summary>
    /// The board player this piece belongs to.
    /// </summary>
    public BoardPlayer Player { get; set; }

    /// <summary>
    /// A player piece has no triggers of its own, so events sent to it run nothing.
    /// </summary>
    public void OnEvent(ModEvent eventInfo)
    {
    }

    public void OnExecuteTrigger(ModEvent modEvent, ushort triggerIndex)
    {
    }

    public void OnExecuteAction(ModEvent modEvent, ushort triggerIndex, ushort actionIndex)
    {
    }
}
