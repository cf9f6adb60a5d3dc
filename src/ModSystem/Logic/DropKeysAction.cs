/*
 * Makes a board player lose a set number of keys through RemoveGold. A toggle chooses whether
 * those keys are dropped onto the board or simply removed.
 */
using System;
using UnityEngine;
using WELLAVIO.Net;

namespace ModSystem.Logic
{
    [Serializable]
    [ModWikiPageURL("https://workshop.example/wiki/Drop_Keys_Action")]
    [ModActionMeta("Drop Keys", IconType.Keys, IconColor.TransformRed, "Make players drop keys on the board.",
        ActionCategory.BoardLogic, PummelModTypeFlags.Map, AdditionalActionUsageFlags.BoardSpaceOnly)]
    public class DropKeysAction : BoardPlayerTargetAction
    {
        [SerializeField] private int m_keys = 1;
        [SerializeField] private bool m_spawnkeys = true;

        public DropKeysAction() : base(ModActionType.DropKeys) { }

        protected override void PerformEventActionOnPlayer(BoardPlayer player)
        {
            player.RemoveGold(m_keys, true, m_spawnkeys);
        }

        public override void DrawInspector()
        {
            base.DrawInspector();

            ModEditorGui.HelpMarker("How many of the player's keys to drop. Will not drop more than the player is holding.");
            ModEditorGui.InputInt("Keys", ref m_keys);
            // Negative entries become positive and the result is kept between 1 and 200, so -5
            // becomes 5, 0 becomes 1 and 500 becomes 200.
            m_keys = Mathf.Clamp(Mathf.Abs(m_keys), 1, 200);

            ModEditorGui.HelpMarker("Dropped keys appear on the board for other players to pickup. If disabled, keys are just removed from the player's total.");
            ModEditorGui.InputBool("Drop Keys Onto Board", ref m_spawnkeys);
        }
    }
}
