/*
 * Gives a board player a fixed number of keys through GiveGold, with the amount set in the
 * inspector.
 */
using System;
using UnityEngine;

namespace ModSystem.Logic
{
    [Serializable]
    [ModWikiPageURL("https://workshop.example/wiki/Give_Keys_Action")]
    [ModActionMeta("Give Keys", IconType.Keys, IconColor.LightningYellow, "Give players keys on the board.", ActionCategory.BoardLogic, PummelModTypeFlags.Map, AdditionalActionUsageFlags.BoardSpaceOnly)]
    public class GiveKeysAction : BoardPlayerTargetAction
    {
        [SerializeField] private int m_value = 1;

        public GiveKeysAction() : base(ModActionType.GiveKeys) { }

        protected override void PerformEventActionOnPlayer(BoardPlayer player)
        {
            player.GiveGold(m_value, true);
        }

        public override void DrawInspector()
        {
            base.DrawInspector();
            ModEditorGui.InputInt("Keys", ref m_value);
            // Negative entries flip sign and the amount is kept between 1 and 200. For example, -3
            // becomes 3 and 0 becomes 1.
            m_value = Mathf.Clamp(Mathf.Abs(m_value), 1, 200);
        }
    }
}
