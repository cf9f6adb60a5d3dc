/*
 * On the server only, spawns a set number of keys at board nodes found from its targets: a board
 * player's current node, a board space's node, or a node given directly. It targets the event's
 * source by default, and targets of any other type are ignored.
 */
using UnityEngine;

namespace ModSystem.Logic
{
    [ModWikiPageURL( "https://workshop.partygame.example/wiki/Spawn_Keys_Action" )]
    [ModActionMeta( "Spawn keys", IconType.Keys, IconColor.Vector3Green, "Spawn keys at a board space.", ActionCategory.BoardLogic, PummelModTypeFlags.Map, AdditionalActionUsageFlags.BoardSpaceOnly )]
    [System.Serializable]
    public class SpawnKeysAction : TargetAction
    {
        [SerializeField]
        private int m_keys = 1;

        public SpawnKeysAction() : base( ModActionType.SpawnKeys )
        {
            TargetFlags = ModActionTargets.Source;
        }

        protected override void ExecuteOnTarget( Component component )
        {
            // Clients return here, so keys are created only by the server.
            if (!WELLAVIO.Net.NetSystem.IsServer)
                return;
            ModBoardPlayer modBoardPlayer = component as ModBoardPlayer;
            // Checks run in order and stop at the first match, so each target spawns its keys
            // once.
            if (modBoardPlayer != null) {
                GameManager.KeyController.SpawnKeys( m_keys, modBoardPlayer.Player.CurrentNode, null );
                return;
            }
            ModBoardSpace modBoardSpace = component as ModBoardSpace;
            if (modBoardSpace != null) {
                GameManager.KeyController.SpawnKeys( m_keys, modBoardSpace.GetBoardNode(), null );
                return;
            }
            BoardNode boardNode = component as BoardNode;
            if (boardNode != null) {
                GameManager.KeyController.SpawnKeys( m_keys, boardNode, null );
                return;
            }
        }

        public override void DrawInspector()
        {
            base.DrawInspector();
            // Counts one for each of the Source and Receiver flags plus every advanced entry. With
            // Source set, two advanced entries and 3 keys, the text reports 3 targets and 9 keys.
            int totalTargets = ( TargetFlags.HasFlag( ModActionTargets.Source ) ? 1 : 0 ) + ( TargetFlags.HasFlag( ModActionTargets.Receiver ) ? 1 : 0) + m_targets.Length;
            ModEditorGui.HelpMarker( "The number of keys to spawn per target.\n" +
                    "Available targets are:\n" +
                    "- the player's current space (usually this space)\n" +
                    "- this board space\n" +
                    "- every Board Space in the Advanced Targets list." );
            ModEditorGui.InputInt( "Keys", ref m_keys );
            // Clamped after each edit, so the stored value stays between 1 and 40 keys per target.
            m_keys = Mathf.Clamp( m_keys, 1, 40 );
            ImGui.TextWrapped( $"With the {totalTargets} target{( totalTargets == 1 ? "" : "s" )} selected, {m_keys * totalTargets} key{( m_keys * totalTargets == 1 ? "" : "s" )} will be spawned in total." );
        }

        protected override string GetAdvancedTargetLabel()
        {
            return "Target Board Spaces";
        }

        protected override System.Type GetAcceptedTargetType()
        {
            return typeof( BoardNode[] );
        }
    }
}
