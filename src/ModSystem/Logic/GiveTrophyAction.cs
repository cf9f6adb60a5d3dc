/*
 * Awards trophies to a board player, by default the action's source, plays an optional fanfare,
 * and reports a fixed execution time.
 */
using System;
using UnityEngine;
using Random = System.Random;

namespace ModSystem.Logic
{
    [Serializable]
    [ModWikiPageURL("https://workshop.example/wiki/Give_Trophy_Action")]
    [ModActionMeta("Give Trophy", IconType.Trophy, IconColor.LightningYellow, "Give players a trophy.", ActionCategory.BoardLogic, PummelModTypeFlags.Map, AdditionalActionUsageFlags.BoardSpaceOnly)]
    public class GiveTrophyAction : BoardPlayerTargetAction
    {
        [SerializeField] private bool m_playSound = true;
        
        [SerializeField] private int m_trophiesToGive = 1;

        public GiveTrophyAction() : base(ModActionType.GiveTrophy)
        {
            // New actions default to targeting the source.
            TargetFlags = ModActionTargets.Source;
        }

        protected override void PerformEventActionOnPlayer(BoardPlayer player)
        {
            // The trophy count comes from m_trophiesToGive; the other arguments are fixed.
            player.GiveTrophy(1, 0, true, m_trophiesToGive, true);

            if (m_playSound)
            {
                AudioSystem.PlayOneShot("dustyroom_multimedia_point_awarded_fanfare_ZapSplat");
            }
        }

        public override ModActionExecutionTime GetExecutionTime(Random random)
        {
            // The timing is the same every time, whatever the random source or settings.
            return new ModActionExecutionTime(0, 2.5f);
        }

        public override void DrawInspector()
        {
            base.DrawInspector();
            m_playSound = ModEditorGui.InputBool("Play Fanfare Sound", m_playSound);
            // The slider keeps the count between 1 and 20.
            m_trophiesToGive = ModEditorGui.InputSliderInt("Trophies to Give", m_trophiesToGive, 1, 20, "%d");
        }
    }
}
