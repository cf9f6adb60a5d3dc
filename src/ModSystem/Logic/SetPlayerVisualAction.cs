/*
 * Replaces a player's model with an instance of a chosen prefab, or restores the default model
 * when the prefab is empty. ExecuteOnTarget disables the previous model, spawns the prefab with a
 * seed from the current event and hands the new object, the recolour flag and two optional child
 * indexes to the player. DrawInspector edits those fields and keeps the two indexes from naming
 * the same child.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ModSystem.Logic
{
    [System.Serializable]
    [ModWikiPageURL("https://workshop.modwiki.example/wiki/Set_Player_Visual_Action")]
    [ModActionMeta("Set Player Visual", IconType.Person, IconColor.White, "Replace the player's visual appearance with a prefab.", ActionCategory.Visuals, PummelModTypeFlags.Minigame, AdditionalActionUsageFlags.None)]
    public class SetPlayerVisualAction : TargetAction
    {
        // Overrides
        public override ModActionRunMode ActionRunMode => ModActionRunMode.ServerRelay;

        // Variables
        [SerializeField]
        private ModAssetReference<PummelPrefab> m_prefab = new ModAssetReference<PummelPrefab>();
        [SerializeField]
        private bool m_recolorPrefabUsingPlayerColor = true;

        /// <summary>
        /// Index into the prefab's direct children, -1 meaning none; the inspector combo shows None
        /// at position 0, so this stores the combo position minus one.
        /// </summary>
        [SerializeField]
        private int m_verticalLookTargetChildIndex = -1;
        [SerializeField]
        private int m_movementRotationTargetChildIndex = -1;

        private readonly List<string> m_childOptions = new List<string>();

        // Methods
        public SetPlayerVisualAction() : base(ModActionType.SetPlayerVisual)
        {
            m_version = 1;
        }
        /// <summary>
        /// Data saved with version 0 is only logged and moved to version 1; no other field changes.
        /// ExecuteOnTarget and DrawInspector both call this first.
        /// </summary>
        private void UpdateVersion()
        {
            if (m_version == 0)
            {
                Debug.Log($"<color=lime>Updating Set Player Visual action from version 0 to version 1. This should only be possible from mods made before the action's release!</color>");
                m_version = 1;
            }
        }

        protected override void ExecuteOnTarget(Component component)
        {
            UpdateVersion();

            if (component is SimpleModPlayer)
            {
                var simpleModPlayer = component as SimpleModPlayer;

                // Nothing happens when the requested prefab equals the player's current custom
                // one; this check comes before the empty-prefab revert.
                if (Prefab == simpleModPlayer.GetCustomVisualPrefab()) return;

                //Revert to default model
                if (Prefab == null || Prefab.PrefabObject == null)
                {
                    simpleModPlayer.RevertToDefaultPlayerModel();
                    return;
                }


                // The previous model is disabled first, then the prefab is spawned with the
                // current event's seed as a string and registered with the player along with the
                // recolour flag and child indexes.
                simpleModPlayer.DisablePreviousPlayerModel();

                string seed = m_curEvent.Seed.ToString();
                GameObject customPlayer = simpleModPlayer.SpawnCustomPlayerModel(Prefab, seed);

                simpleModPlayer.SetCustomPlayerModel(customPlayer, m_recolorPrefabUsingPlayerColor, m_verticalLookTargetChildIndex, m_movementRotationTargetChildIndex);
            }
            else
            {
                Debug.LogError($"Target of Set Player Visual action is not a player");
            }
        }

        /// <summary>
        /// Wraps the serialized asset reference; the setter replaces the reference rather than
        /// changing it. DrawValue in the inspector refers to this property by the string "Prefab".
        /// </summary>
        public PummelPrefab Prefab
        {
            get => m_prefab.Asset;
            set
            {
                m_prefab = new ModAssetReference<PummelPrefab>(value);
            }
        }

        public override void DrawInspector()
        {
            UpdateVersion();

            base.DrawInspector();

            ImGui.TextWrapped("TIP: Leave the 'Prefab' field empty to reset the player's visuals to the standard Pummel character.");
            ModEditorGui.DrawValue(this, "Prefab", typeof(SetPlayerVisualAction), typeof(PummelPrefab), "Prefab");

            bool prefabIsEmpty = (Prefab == null || Prefab.PrefabObject == null);

            // With no prefab the following controls are drawn disabled and dimmed; this push is
            // undone by the matching pop at the end, so both must stay paired.
            if (prefabIsEmpty)
            {
                ImGui.PushItemFlag(ImGuiItemFlags.Disabled, true);
                ImGui.SetStyleAlpha(0.5f);
            }

            ModEditorGui.HelpMarker("Props in the prefab are tinted with this player's color.\nProps that use a custom material are unaffected.");
            // When empty, a dummy unchecked box is drawn and its result discarded, so the stored
            // setting survives until a prefab is chosen again.
            if (!prefabIsEmpty)
            m_recolorPrefabUsingPlayerColor = ModEditorGui.InputBool("Use Player Color", m_recolorPrefabUsingPlayerColor);
            else ModEditorGui.InputBool("Use Player Color", false);

            // The options are rebuilt only while a prefab is set; otherwise the list keeps its
            // last entries and the combos are disabled anyway.
            if (!prefabIsEmpty)
            {
                m_childOptions.Clear();
                m_childOptions.Add("None");
                for (int i = 0; i < Prefab.PrefabObject.transform.childCount; i++)
                {
                    m_childOptions.Add(Prefab.PrefabObject.transform.GetChild(i).name);
                }
            }

            ModEditorGui.HelpMarker("This option allows one of the prefab's child gameobjects to be tilted up/down around its pivot point when the player looks up and down.\n\nNote that this setting only affects the 'Third Person' Player Type.\n\nCannot be the same as 'Movement Rotation Child'.");
            // Example: stored index 2 is shown at combo position 3 and read back as 3 minus 1.
            // Choosing the movement child here resets movement to -1, and the next block does the
            // reverse, so the two never name one child.
            m_verticalLookTargetChildIndex = ModEditorGui.InputCombo("Vertical Rotation Child", m_childOptions.ToArray(), m_verticalLookTargetChildIndex + 1) - 1;
            if (m_movementRotationTargetChildIndex == m_verticalLookTargetChildIndex)
            {
                m_movementRotationTargetChildIndex = -1;
            }


            ModEditorGui.HelpMarker("By default the prefab is rotated to match the player's facing direction. Instead, this option allows one of the prefab's child gameobjects to be rotated separately towards the player's movement direction.\n\nNote that the player's facing direction and movement direction will be the same when using the 'Top Down' Player Type, unless 'Twinstick Controls' is enabled.\n\nCannot be the same as 'Vertical Rotation Child'.");
            m_movementRotationTargetChildIndex = ModEditorGui.InputCombo("Movement Rotation Child", m_childOptions.ToArray(), m_movementRotationTargetChildIndex + 1) - 1;
            if (m_movementRotationTargetChildIndex == m_verticalLookTargetChildIndex)
            {
                m_verticalLookTargetChildIndex = -1;
            }


            if (prefabIsEmpty)
            {
                ImGui.SetStyleAlpha(1);
                ImGui.PopItemFlag();
            }

        }

        protected override bool[] GetHideFlags()
        {
            return new bool[]
            {
                false,
                false,
                true
            };
        }
    }
}
