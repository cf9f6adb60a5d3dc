/*
 * Applies an editor-chosen arithmetic operation and value to a minigame player's score, and
 * ignores targets that are not SimpleModPlayer. The result is worked out in int, then clamped into
 * the short range before it is stored.
 */
using System;
using UnityEngine;
using Random = System.Random;

namespace ModSystem.Logic
{
    [Serializable]
    [ModWikiPageURL("https://workshop.example/wiki/Change_Score_Action")]
    [ModActionMeta("Change Score", IconType.Score, IconColor.BoxColliderGreen, "Modify a player's score.",
        ActionCategory.MinigameLogic, PummelModTypeFlags.Minigame, AdditionalActionUsageFlags.None)]
    public class ChangeScoreAction : TargetAction
    {
        [SerializeField] private ModActionOperation m_operation = default;
        [SerializeField] private int m_value = default;

        public ChangeScoreAction() : base(ModActionType.ChangeScore) { }

        protected override void ExecuteOnTarget(Component component)
        {
            if (component is SimpleModPlayer modPlayer)
            {
                // Widening to int lets the operation go past the short range without wrapping, so
                // it can be clamped below. For example, a score of 32000 plus 1000 gives 33000,
                // and the first branch stores 32767.
                int scoreAfterOperation = ((int)modPlayer.Score).PerformOperation(m_value, m_operation);
                if (scoreAfterOperation >= Int16.MaxValue)
                {
                    modPlayer.Score = Int16.MaxValue;
                }
                else if (scoreAfterOperation <= Int16.MinValue)
                {
                    modPlayer.Score = Int16.MinValue;
                }
                else
                {
                    modPlayer.Score = (short)scoreAfterOperation;
                }
            }
        }

        public override void DrawInspector()
        {
            base.DrawInspector();

            m_operation = (ModActionOperation)ModEditorGui.InputEnum("Operation", typeof(ModActionOperation), (int)m_operation, true, null, null);
            ModEditorGui.InputInt("Value", ref m_value);
        }

        protected override bool[] GetHideFlags()
        {
            return new bool[3] { false, false, true };
        }

    }
}
