/*
 * Turns target objects on, off or toggles them. ExecuteOnTarget sorts each target by runtime type:
 * a board space, or in board mods a Transform holding exactly one board node on itself, has that
 * node's EnabledState changed instead of its GameObject, and ModLogic on the target may get a
 * deferred disable rather than an immediate one. GetNewState computes node flags, SetNewState
 * applies the setting to a GameObject, and DrawInspector warns ahead of time about the same board
 * space cases.
 */
using UnityEngine;

namespace ModSystem.Logic
{
    [System.Serializable]
    [ModWikiPageURL("https://workshop.modwiki.example/wiki/Set_Active_Action")]
    [ModActionMeta("Set Active", IconType.Eye, IconColor.White, "Set the active state of an object.", ActionCategory.Utility, PummelModTypeFlags.All, AdditionalActionUsageFlags.None)]
    public class SetActiveAction : TargetAction
	{
        // Overrides
        public override ModActionRunMode ActionRunMode => ModActionRunMode.ServerRelay;

        // Variables
        [SerializeField]
        private SetActiveType m_newState = SetActiveType.Disabled;

        // Methods
        public SetActiveAction() : base(ModActionType.SetActive) { }

        /// <summary>
        /// A null target or a player only logs a warning. A board space target has only its node
        /// state changed.
        /// </summary>
        protected override void ExecuteOnTarget(Component component)
		{
			if (component == null)
			{
				Debug.LogWarning("The Target of Set Active Action has not been set.");
				return;
			}
			else if (component is SimpleModPlayer)
			{
				Debug.LogWarning("The active state of the player cannot be changed.");
                return;
            }

			if (component is ModBoardSpace)
            {
                Debug.LogWarning("You are using the Set Active action on a board space. Please use the 'Set Board Space Active' action instead.");

                var node = (component as ModBoardSpace).GetBoardNode();
                node.EnabledState = GetNewState(node.EnabledState);
                return;
            }

			// These checks compare exact types, so a subclass of Transform or ModLogic does not
			// enter those branches; it is handled only if it derives from MonoBehaviour, and any
			// other component type is left untouched.
			var targetType = component.GetType();
			if (targetType == typeof(Transform))
			{
				GameObject go = (component as Transform).gameObject;

                // In board mods a GameObject carrying board spaces is never deactivated here. The
                // count covers the object and its descendants: one node on the object itself gets
                // its EnabledState changed instead, while one node on a child, or two or more
                // anywhere (such as the object's own node plus a child's), only logs a warning.
                if(WorkshopController.CurrentActiveMod.ModType == PummelModType.Board)
                {
                    int modBoardSpaceCount = 0;
                    if(HasBoardSpaceInChildren(component, ref modBoardSpaceCount))
                    {
                        BoardNode node = component.GetComponent<BoardNode>();
                        if(modBoardSpaceCount == 1 && node != null)
                        {
                            node.EnabledState = GetNewState(node.EnabledState);
                            return;
                        }
                        else
                        {
                            Debug.LogWarning($"The active state of object {component.gameObject.name} cannot be changed as there is a Board Space on this object or one of its children. Use the 'Set Board Space Active' action if you are trying to disable a board space.");
                            return;
                        }
                    }
                }


                if (component.TryGetComponent<ModLogic>(out ModLogic logic))
				{
					ModLogic[] modLogics = component.GetComponents<ModLogic>();
					
					if (m_newState == SetActiveType.Disabled || (m_newState == SetActiveType.Toggle && go.activeSelf))
					{
						//This tells the Targeted Mod Logic to run the end Enabled Event once its finished its run to make sure the disable logic runs after.
						//This logic happens before setting it to disabled which is why we need to check for each instance of the mod logic, this is to make sure no other mod logic needs to be activated beforehand
						foreach (ModLogic modLogic in modLogics)
						{
							// The first ModLogic that has not yet run its enable event gets the
							// disable scheduled and the method returns without deactivating; the
							// GameObject is turned off right away only when every ModLogic has run
							// that event.
							if (!modLogic.HasRunOnEnableEvent())
							{
								modLogic.ScheduleDisableAfterEnableEvent();
								return;
							}
						}
					}
					else
					{
						// When the object is being turned on, any pending scheduled disable is
						// cleared on every ModLogic so it cannot switch the object off after this
						// enable.
						foreach (ModLogic modLogic in modLogics)
						{
							modLogic.ClearScheduledDisable();
						}
					}
				}

				SetNewState(go);
			}
			else if (targetType == typeof(ModLogic))
			{
				ModLogic modLogic = component as ModLogic; 
				GameObject go = modLogic.gameObject; 
				
				//This is specifically for when we are setting a ModLogic as active/inactive
				if (m_newState == SetActiveType.Disabled || (m_newState == SetActiveType.Toggle && go.activeSelf))
				{
					//This tells the Targeted Mod Logic to run the end Enabled Event once its finished its run to make sure the disable logic runs after
					if (!modLogic.HasRunOnEnableEvent())
					{
						// Same deferral as the Transform branch, applied to this single ModLogic
						// only.
						modLogic.ScheduleDisableAfterEnableEvent();
						return;
					}
				}
				else
				{
					modLogic.ClearScheduledDisable();
				}
				
				SetNewState(go);
			}
			else if (targetType.IsSubclassOf(typeof(MonoBehaviour)))
			{
				// Any other MonoBehaviour target deactivates its whole GameObject, not just the
				// component.
				SetNewState((component as MonoBehaviour).gameObject);
			}
        }

        /// <summary>
        /// Counts BoardNode components on the component's GameObject and its descendants through
        /// GetComponentsInChildren, which by default skips inactive GameObjects; a null component
        /// yields a count of zero and false.
        /// </summary>
        private bool HasBoardSpaceInChildren(Component component, ref int modBoardSpaceCount)
        {
            if(component == null)
            {
                modBoardSpaceCount = 0;
                return false;
            }

            modBoardSpaceCount = component.GetComponentsInChildren<BoardNode>().Length;
            return modBoardSpaceCount > 0;
        }

        /// <summary>
        /// Maps the chosen setting onto a board node flag: Enabled gives true, Disabled false, and
        /// Toggle flips it, so a current true becomes false; an unknown value keeps the current
        /// state.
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

        /// <summary>
        /// Applies the setting to a GameObject; Toggle reads activeSelf, the object's own flag, so
        /// a child with activeSelf true under an inactive parent is switched off. An unknown value
        /// does nothing.
        /// </summary>
        private void SetNewState(GameObject obj)
        {
            switch (m_newState)
            {
                case SetActiveType.Enabled:
                    obj.SetActive(true);
                    break;
                case SetActiveType.Disabled:
                    obj.SetActive(false);
                    break;
                case SetActiveType.Toggle:
                    obj.SetActive(!obj.activeSelf);
                    break;
            }
        }
        public override void DrawInspector()
        {
            base.DrawInspector();

            m_newState = (SetActiveType)ModEditorGui.InputEnum("State", typeof(SetActiveType), (int)m_newState, false);

            //Check if targets have board spaces in the component or child hierarchy
            if(EditorSystem.Instance.CurrentMod != null && EditorSystem.Instance.CurrentMod.ModType == PummelModType.Board && TargetCustom)
            {
                // Runs the same board space count as ExecuteOnTarget for each custom target in a
                // board mod: a single node on the object itself gives a yellow warning, since the
                // action will still change that node, and any other layout gives a red error
                // because the action will skip the object.
                foreach(Component target in Targets)
                {
                    if(target == null)
                    {
                        continue;
                    }


                    int modBoardSpaceCount = 0;
                    if(HasBoardSpaceInChildren(target, ref modBoardSpaceCount))
                    {
                        BoardNode node = target.GetComponent<BoardNode>();
                        if(node != null && modBoardSpaceCount == 1)
                        {
                        ImGui.Separator();
                        ImGui.TextWrapped($"{Extensions.ToImGuiStringRGBA(new Color32(253, 184, 0, 255))}\uF068 Warning{EditorSystem.TextDefaultColorString}: Gameobject \"{target.name}\" contains a Board Space component.\nIt is recommended to use the \"Set Board Space Active\" action on this object instead.");
                        }
                        else
                        {
                        ImGui.Separator();
                        ImGui.TextWrapped($"{Extensions.ToImGuiStringRGBA(new Color32(255, 69, 69, 255))}\uF00D ERROR{EditorSystem.TextDefaultColorString}: Gameobject \"{target.name}\" will not be affected by this action as it contains {modBoardSpaceCount} board spaces within it's child hierarchy.\nMove the board spaces out of {target.name}'s hierarchy to resolve this. \nYou can then use the \"Set Board Space Active\" action separately on the board spaces.");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The target list label follows the chosen state.
        /// </summary>
        protected override string GetAdvancedTargetLabel()
        {
            return m_newState switch
            {
                SetActiveType.Enabled => "Objects to Enable",
                SetActiveType.Disabled => "Objects to Disable",
                SetActiveType.Toggle => "Objects to Toggle",
                _ => "Objects",
            };
        }

        /// <summary>
        /// Targets are picked as Transforms, the type ExecuteOnTarget's main branch handles.
        /// </summary>
        protected override System.Type GetAcceptedTargetType()
        {
            return typeof(Transform[]);
        }
    }
}
