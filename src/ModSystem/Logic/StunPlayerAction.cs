/*
 * Stuns each targeted SimpleModPlayer for a configured number of seconds, and other component
 * types are ignored. Only Source and Receiver can be chosen, because the advanced target button is
 * hidden.
 */
using UnityEngine;

namespace ModSystem.Logic
{
    [ModWikiPageURL( "https://workshop.partygame.example/wiki/Stun_Player_Action" )]
    [ModActionMeta( "Stun Player", IconType.Stars, IconColor.LightningYellow, "Stun a player for an amount of time.", ActionCategory.MinigameLogic, PummelModTypeFlags.Minigame, AdditionalActionUsageFlags.None )]
    [System.Serializable]
    public class StunPlayerAction : TargetAction
    {
        [SerializeField]
        private float m_stunDuration = 1f;

        public StunPlayerAction() : base( ModActionType.StunPlayer )
        {
        }

        protected override void ExecuteOnTarget( Component component )
        {
            if (component is SimpleModPlayer player)
            {
                player.StunPlayer( m_stunDuration, false );
            }
        }

        public override void DrawInspector()
        {
            base.DrawInspector();
            // Duration is kept between 0 and 1000 seconds after each edit.
            m_stunDuration = Mathf.Clamp( ModEditorGui.InputFloat( "Stun Duration (s)", m_stunDuration, false ), 0f, 1000f );
        }

        protected override bool[] GetHideFlags()
        {
            // Entries are in the order source, receiver, advanced, and true hides that button.
            return new bool[] { false, false, true };
        }
    }
}
