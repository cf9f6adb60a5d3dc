/*
 * Gives a board player one item, picked at random from an editor-chosen set of item types and
 * limited to items enabled in the game's item list. UpdateVersion turns older saves that stored a
 * single item into the mask form. Both Execute and DrawInspector call it before m_items is used.
 * Execute also stores the event's randomness, which the per-player pick draws from.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = System.Random;

namespace ModSystem.Logic
{
    /// <summary>
    /// A segment from start to end with a list of following segments, which forms a tree of paths;
    /// next starts empty rather than null.
    /// </summary>
    public class HitPath
    {
        public Vector3 start;
        public Vector3 end;

        public List<HitPath> next = new List<HitPath>();
    }
    
    [Serializable]
    [ModWikiPageURL("https://workshop.example/wiki/Give_Item_Action")]
    [ModActionMeta("Give Item", IconType.Item, IconColor.ItemBlue, "Give players items on the board.",
        ActionCategory.BoardLogic, PummelModTypeFlags.Map, AdditionalActionUsageFlags.BoardSpaceOnly)]
    public class GiveItemAction : BoardPlayerTargetAction
    {
        private const short LATEST_VERSION = 1;

        
        
        [Obsolete, SerializeField] private Items m_item;
        [SerializeField] private ModGiveItemMask m_items =
            ModGiveItemMask.BoxingGlove |
            ModGiveItemMask.Shotgun |
            ModGiveItemMask.HealthKit |
            ModGiveItemMask.BeeHive |
            ModGiveItemMask.Magnet |
            ModGiveItemMask.Eggplant |
            ModGiveItemMask.SwapItem |
            ModGiveItemMask.WreckingBall |
            ModGiveItemMask.RocketSkewer |
            ModGiveItemMask.TacticalCactus |
            ModGiveItemMask.Present |
            ModGiveItemMask.SummoningStaff |
            ModGiveItemMask.GigaLaser |
            ModGiveItemMask.NukeBarrel |
            ModGiveItemMask.Challenge;

        private Random m_rand;

        public GiveItemAction() : base(ModActionType.GiveItem) { }

        private void UpdateVersion()
        {
            if (m_version == 0)
            {
                // An old single-item save maps by name to the matching mask flag, so every Items
                // name must exist in ModGiveItemMask or Enum.Parse throws.
                m_items = (ModGiveItemMask) Enum.Parse(typeof(ModGiveItemMask), m_item.ToString());
                m_version = 1;
            }
        }

        public override UnityEngine.YieldInstruction Execute(ModEvent modEvent)
        {
            UpdateVersion();
            // This must be set before any per-player pick, because PerformEventActionOnPlayer
            // reads m_rand.
            m_rand = modEvent.GetActionRandomness();
            return base.Execute(modEvent);
        }
        
        
        

        protected override void PerformEventActionOnPlayer(BoardPlayer player)
        {
            List<Items> items = new List<Items>();
            string[] names = Enum.GetNames(typeof(Items));
            // Items and mask flags are matched by name.
            for (int i = 0; i < names.Length; i++)
            {
                if (m_items.HasFlag(
                    (ModGiveItemMask) Enum.Parse(typeof(ModGiveItemMask), names[i])
                ))
                {
                    items.Add((Items) Enum.Parse(typeof(Items), names[i]));
                }
            }
            
            ItemDetails[] enabledItems = GameManager.ItemList.enabledItems;
            List<byte> itemIndices = new List<byte>();
            // GiveItem takes a position in enabledItems. For example, a mask with Shotgun and
            // Magnet and enabled items [BoxingGlove, Magnet, Shotgun] give indices [1, 2]. Next(0,
            // 2) then returns 0 or 1, so item 1 or item 2 is given.
            for (int i = 0; i < enabledItems.Length; i++)
            {
                if (items.Contains(enabledItems[i].enumReference))
                {
                    itemIndices.Add((byte) i);
                }
            }
            // If none of the selected items is enabled, the player gets nothing.
            if (itemIndices.Count > 0)
            {
                int index = m_rand.Next(0, itemIndices.Count);
                player.GiveItem(itemIndices[index]);
            }
        }

        
        
        

        public override void DrawInspector()
        {
            UpdateVersion();
            
            base.DrawInspector();
            
            ModEditorGui.HelpMarker("A single item will be given. The item will be chosen randomly from the selected options.");
            m_items = (ModGiveItemMask)ModEditorGui.InputFlags("Items", typeof(ModGiveItemMask), (int)m_items);
        }
    }
}
