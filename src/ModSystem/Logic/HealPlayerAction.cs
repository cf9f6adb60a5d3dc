/*
 * Heals a board player by a set amount, routing the heal through the board space the player stands
 * on.
 */
using System;
using UnityEngine;

namespace ModSystem.Logic
{
    [Serializable]
    [ModWikiPageURL("https://workshop.example/wiki/Heal_Player_Action")]
    [ModActionMeta("Heal Player", IconType.Heal, IconColor.BoardGreen, "Heal players on the board.", ActionCategory.BoardLogic, PummelModTypeFlags.Map, AdditionalActionUsageFlags.BoardSpaceOnly)]
    public class HealPlayerAction : BoardPlayerTargetAction
    {
        [SerializeField] private int m_value = 0;

        public HealPlayerAction() : base(ModActionType.HealPlayer) { }

        protected override void PerformEventActionOnPlayer(BoardPlayer player)
        {
            // The player's current node performs the heal, so the player must be on a node.
            player.CurrentNode.RunGiveHealth(player, m_value);
        }

        public override void DrawInspector()
        {
            base.DrawInspector();
            // The slider limits the amount to between 1 and 30.
            m_value = ModEditorGui.InputSliderInt("Health", m_value, 1, 30, "%d");
        }
    }
}
