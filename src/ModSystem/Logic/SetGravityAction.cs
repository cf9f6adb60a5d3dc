/*
 * Sets the global physics gravity to a stored vector and passes the same vector to every player of
 * the running minigame.
 */
using UnityEngine;

namespace ModSystem.Logic
{
    [System.Serializable]
    [ModWikiPageURL("https://workshop.modwiki.example/wiki/Set_Gravity_Action")]
    [ModActionMeta("Set Gravity", IconType.WorldEurope, IconColor.PhysicsGreen, "Set the physics gravity.", ActionCategory.MinigameLogic, PummelModTypeFlags.Minigame, AdditionalActionUsageFlags.None)]
    public class SetGravityAction : ModAction
    {
        // Overrides
        public override ModActionRunMode ActionRunMode => ModActionRunMode.ServerRelay;

        // Variables
        [SerializeField]
		private Vector3 m_value = new Vector3 (0.0f, -9.81f, 0.0f);

        // Methods
        public SetGravityAction () : base(ModActionType.SetGravity) { }

        public override YieldInstruction Execute(ModEvent modEvent)
		{
			Physics.gravity = m_value;

            if(GameManager.Minigame != null)
            {
                // The casts require the running minigame to be a SimpleModController and each of
                // its players a SimpleModPlayer.
                foreach(var character in ((SimpleModController)GameManager.Minigame).players)
                {
                    SimpleModPlayer player = (SimpleModPlayer)character;
                    player.SetCustomGravity(m_value);
                }
            }

            return base.Execute(modEvent);
		}

        public override void DrawInspector()
        {
            base.DrawInspector();

            ModEditorGui.InputVec3("Gravity", ref m_value);

            // Each axis is clamped to the range -1000 to 1000 after editing, so (0, -2500, 5) is
            // stored as (0, -1000, 5).
            m_value = new Vector3(Mathf.Clamp(m_value.x, -1000, 1000), Mathf.Clamp(m_value.y, -1000, 1000), Mathf.Clamp(m_value.z, -1000, 1000));
        }
    }
}
