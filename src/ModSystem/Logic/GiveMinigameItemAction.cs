/*
 * Spawns a chosen item prefab at a minigame player's position and rotation, then hands the spawned
 * item to that player. The prefab is set through the ItemPrefab property. Its setter accepts null
 * or a prefab with a ModItem on its root; for anything else it logs a warning and keeps the old
 * value. The inspector edits that property by name.
 */
using System;
using UnityEngine;
using WELLAVIO.Net;

namespace ModSystem.Logic
{
    [Serializable]
    [ModWikiPageURL("https://workshop.example/wiki/Give_Minigame_Item_Action")]
    [ModActionMeta("Give Minigame Item", IconType.Carrot, IconColor.SimpleItemGreen, "Give a player an item in a minigame.", ActionCategory.MinigameLogic, PummelModTypeFlags.Minigame, AdditionalActionUsageFlags.None)]
    public class GiveMinigameItemAction : TargetAction
    {
        [SerializeField] private ModAssetReference<PummelPrefab> m_item = new ModAssetReference<PummelPrefab>();
        public override ModActionRunMode ActionRunMode { get => ModActionRunMode.ServerRelay; }
        public PummelPrefab ItemPrefab
        {
            get
            {
                return m_item.Asset;
            }
            set
            {
                // Null is accepted and clears the reference.
                if (value == null || value.PrefabObject.TryGetComponent(out ModItem _))
                {
                    m_item = new ModAssetReference<PummelPrefab>(value);
                }
                else
                {
                    Debug.LogWarning("Could not set prefab " + value?.name + ". The prefab must contain an item component on its root gameobject.");
                }
            }
        }

        public GiveMinigameItemAction() : base(ModActionType.GiveMinigameItem)
        {
        }

        protected override void ExecuteOnTarget(Component component)
        {
            if (component == null)
                return;

            if (component is SimpleModPlayer modPlayer)
            {
                Transform transform = modPlayer.transform;
                // The board's current network ID index is passed along with the spawn.
                GameObject item = GameManager.Board.SpawnPummelPrefab(m_item.Asset, transform.position, transform.rotation, GameManager.Board.CurNetworkIDIndex);
                // This relies on the spawned root having a ModItem, which the setter checks.
                modPlayer.TryGiveItem(item.GetComponent<ModItem>());
            }
        }

        public override void DrawInspector()
        {
            base.DrawInspector();
            ModEditorGui.HelpMarker("The Prefab provided must contain an Item component on the root of the prefab.");
            ModEditorGui.DrawValue(this, nameof(ItemPrefab), typeof(GiveMinigameItemAction), typeof(PummelPrefab), "Item Prefab");
        }

        protected override bool[] GetHideFlags()
        {
            return new bool[3] { false, false, true };
        }
    }
}
