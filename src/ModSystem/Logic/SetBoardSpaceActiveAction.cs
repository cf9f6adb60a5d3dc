/*
 * Changes the EnabledState of board spaces without touching their GameObjects, accepting either a
 * BoardNode or a ModBoardSpace target and mapping the Enabled, Disabled or Toggle setting through
 * GetNewState.
 */
using UnityEngine;

namespace ModSystem.Logic
{
    [System.Serializable]
    [ModWikiPageURL("https://workshop.modwiki.example/wiki/Set_Board_Space_Active_Action")]
    [ModActionMeta("Set Board Space Active", IconType.BoardSpacePlus, IconColor.White, "Set the active state of a board space.", ActionCategory.BoardLogic, PummelModTypeFlags.Map, 
        additionalActionUsageFlags: AdditionalActionUsageFlags.BoardSpaceOnly)]
    public class SetBoardSpaceActiveAction : TargetAction
	{
        // Overrides
        public override ModActionRunMode ActionRunMode => ModActionRunMode.ServerRelay;

        // Variables
        [SerializeField]
        private SetActiveType m_newState = SetActiveType.Disabled;

        // Methods
        public SetBoardSpaceActiveAction() : base(ModActionType.SetBoardSpaceActive) { }

        /// <summary>
        /// A BoardNode is changed directly and a ModBoardSpace through its board node; a null
        /// target logs a warning and any other component type is ignored without a message.
        /// </summary>
        protected override void ExecuteOnTarget(Component component)
		{
			if (component == null)
			{
				Debug.LogWarning("The Advanced Target of 'Set Board Space Active' action has not been set.");
				return;
			}


            if(component is BoardNode)
            {
                var node = component as BoardNode;
                node.EnabledState = GetNewState(node.EnabledState);
                return;
            }

            if(component is ModBoardSpace)
            {
                var node = (component as ModBoardSpace).GetBoardNode();
                node.EnabledState = GetNewState(node.EnabledState);
                return;
            }
        }
        /// <summary>
        /// Enabled gives true, Disabled false and Toggle flips the current flag, so a disabled
        /// space becomes enabled; an unknown setting leaves the flag as it is.
        /// </summary>
        private bool GetNewState(bool currentState)
        {
            bool newState;
            switch (m_newState)
            {
                case SetActiveType.Enabled:
                    newState = true;
                    break;
                case SetActiveType.Disabled:
                    newState = false;
                    break;
                case SetActiveType.Toggle:
                    newState = !currentState;
                    break;

                default:
                    newState = currentState;
                    break;
            }

            return newState;
        }
        public override void DrawInspector()
        {
            base.DrawInspector();

            m_newState = (SetActiveType)ModEditorGui.InputEnum("State", typeof(SetActiveType), (int)m_newState, false);
        }

        /// <summary>
        /// Label text follows the chosen setting.
        /// </summary>
        protected override string GetAdvancedTargetLabel()
        {
            return m_newState switch
            {
                SetActiveType.Enabled => "Board Spaces to Enable",
                SetActiveType.Disabled => "Board Spaces to Disable",
                SetActiveType.Toggle => "Board Spaces to Toggle",
                _ => "Board Spaces",
            };
        }

        protected override System.Type GetAcceptedTargetType()
        {
            // The picker accepts BoardNodes, the first type ExecuteOnTarget checks.
            return typeof(BoardNode[]);
        }
        /// <summary>
        /// Returns three flags to the base TargetAction with only the first set, whereas
        /// SetActiveAction does not override this method.
        /// </summary>
        protected override bool[] GetHideFlags()
        {
            return new bool[]
            {
                true,
                false,
                false
            };
        }
    }
}
