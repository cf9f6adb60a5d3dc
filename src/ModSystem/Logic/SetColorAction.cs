/*
 * Applies one stored colour to whichever supported object is targeted: a prop's tint, a mod
 * logic's own SetColor, the prop beside a trigger, or a player's forced animation colour.
 */
using UnityEngine;

namespace ModSystem.Logic
{
    [System.Serializable]
    [ModWikiPageURL("https://workshop.modwiki.example/wiki/Set_Color_Action")]
    [ModActionMeta("Set Color", IconType.Palette, IconColor.AudioOrange, "Set the color of an object.", ActionCategory.Visuals, PummelModTypeFlags.All, AdditionalActionUsageFlags.None)]
    public class SetColorAction : TargetAction
	{
        // Overrides
        public override ModActionRunMode ActionRunMode => ModActionRunMode.ServerRelay;

        // Variables
        [SerializeField]
        private Color m_color = Color.white;

        // Methods
        public SetColorAction() : base(ModActionType.SetColor) { }

        protected override void ExecuteOnTarget(Component component)
		{
			// Types are tried in this order and the first match wins; a null or unsupported target
			// is skipped silently.
			if (component is ModProp)
			{
				(component as ModProp).tintColor = m_color;
			}
			else if (component is ModLogic)
			{
				(component as ModLogic).SetColor(m_color);
			}
			else if (component is ModTrigger)
			{
				ModProp modProp = component.GetComponent<ModProp>();
				if (modProp != null)
				{
					modProp.tintColor = m_color;
				}
			}
			else if (component is SimpleModPlayer)
			{
				// Uses the first PlayerAnimation on the player or its descendants; a player
				// without one keeps its colour.
				PlayerAnimation playerAnimation = component.GetComponentInChildren<PlayerAnimation>();
				if (playerAnimation != null)
				{
					playerAnimation.ForcePlayerColor(m_color);
				}
			}
		}

        public override void DrawInspector()
        {
            base.DrawInspector();

            ModEditorGui.InputColorPicker4("Color", ref m_color, ImGuiColorEditFlags.None);
        }
    }
}
