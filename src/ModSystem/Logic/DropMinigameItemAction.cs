/*
 * Forces a minigame player to drop what they hold, either in one chosen slot or in all five slots
 * named here. It runs on the server only: the run mode is server-side, and ExecuteOnTarget also
 * returns early on clients. It also returns early for null targets and for targets that are not
 * SimpleModPlayer.
 */
using System;
using UnityEngine;
using WELLAVIO.Net;

namespace ModSystem.Logic
{
    [Serializable]
    [ModWikiPageURL("https://workshop.example/wiki/Drop_Minigame_Item_Action")]
    [ModActionMeta("Drop Minigame Item", IconType.Carrot, IconColor.MinigameRed, "Force a player to drop a held minigame item.", ActionCategory.MinigameLogic, PummelModTypeFlags.Minigame, AdditionalActionUsageFlags.None)]
    public class DropMinigameItemAction : TargetAction
    {
        [SerializeField] private ModItemSlot m_itemSlot = ModItemSlot.RightHand;
        [SerializeField] private bool m_dropAllItems = false;
        public override ModActionRunMode ActionRunMode { get => ModActionRunMode.ServerNoRelay; }
        
        public DropMinigameItemAction() : base(ModActionType.DropMinigameItem)
        {
        }

        protected override void ExecuteOnTarget(Component component)
        {
            if (component == null)
                return;
            
            // A second guard beside the run mode, so a client that reaches this point changes
            // nothing.
            if (NetSystem.IsServer == false)
                return;

            if (component is SimpleModPlayer modPlayer)
            {
                if (m_dropAllItems)
                {
                    // The five slots are forced to drop one after another in this order.
                    modPlayer.ForceDropItemInSlot(ModItemSlot.LeftHand);
                    modPlayer.ForceDropItemInSlot(ModItemSlot.RightHand);
                    modPlayer.ForceDropItemInSlot(ModItemSlot.Head);
                    modPlayer.ForceDropItemInSlot(ModItemSlot.Body);
                    modPlayer.ForceDropItemInSlot(ModItemSlot.Back);
                }
                else
                {
                    modPlayer.ForceDropItemInSlot(m_itemSlot);
                }
            }
        }

        public override void DrawInspector()
        {
            base.DrawInspector();
            ModEditorGui.HelpMarker("Force the player to drop all held items.");
            m_dropAllItems = ModEditorGui.InputBool("Drop All Items", m_dropAllItems);
            // The single-slot picker is shown only when Drop All Items is off, because m_itemSlot
            // is not read otherwise.
            if (m_dropAllItems == false)
            {
                ModEditorGui.HelpMarker("Drop the item held in a single slot.\nTo drop the items in multiple slots, use multiple actions.");
                m_itemSlot = (ModItemSlot) ModEditorGui.InputEnum("Drop Item in Slot", typeof (ModItemSlot),
                    (int) m_itemSlot, true, new int[1] {(int) ModItemSlot.None});
            }
        }
        
        protected override bool[] GetHideFlags()
        {
            return new bool[3] { false, false, true };
        }
    }
}
