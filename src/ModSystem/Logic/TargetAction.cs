/*
 * Base for actions that run once per target. Targets come from the event's source, its receiver
 * and a serialized list of advanced references, each kind switched on by a flag. Execute stores
 * the event, calls a hook, then visits the enabled kinds in that order and hands each non-null
 * component to ExecuteOnTarget before running the base action. Subclasses supply the label,
 * accepted type and hidden buttons. The inspector draws one toggle button per visible kind and
 * rebuilds the flags from them every frame.
 */
using System.Linq;
using UnityEngine;

namespace ModSystem.Logic
{
    [System.Serializable]
    public class TargetAction : ModAction
    {
        [SerializeField]
        protected ModActionTargets m_targetFlags = ModActionTargets.Receiver;
        [SerializeField]
        protected ModAssetReference<Component>[] m_targets = new ModAssetReference<Component>[0];

        /// <summary>
        /// Every entry with the old GUID is updated, so duplicates of one reference all move to the
        /// new component.
        /// </summary>
        public void UpdateTargetReference( SerializableGuid oldGUID, SerializableGuid newGUID, Component newComponent )
        {
            foreach ( ModAssetReference<Component> target in m_targets )
            {
                if ( target.GUID == oldGUID )
                {
                    target.GUID = newGUID;
                    target.Asset = newComponent;
                }
            }
        }

        /// <summary>
        /// Setting replaces the whole list with fresh references, one per component, in order.
        /// </summary>
        public Component[] Targets
        {
            get
            {
                if ( m_targets.Length == 0 )
                    return new Component[0];
                return m_targets.Select( s => s.Asset ).ToArray();
            }
            set
            {
                m_targets = value.Select( s => new ModAssetReference<Component>( s ) ).ToArray();
            }
        }
        public ModActionTargets TargetFlags
        {
            get { return m_targetFlags; }
            set { m_targetFlags = value; }
        }
        public bool TargetSource => TargetFlags.HasFlag( ModActionTargets.Source );
        public bool TargetReceiver => TargetFlags.HasFlag( ModActionTargets.Receiver );
        public bool TargetCustom => TargetFlags.HasFlag( ModActionTargets.Advanced );

        public TargetAction( ModActionType actionType ) : base( actionType )
        {
        }

        /// <summary>
        /// The label to display over the Advanced Targets list.
        /// </summary>
        protected virtual string GetAdvancedTargetLabel()
        {
            return "Targets";
        }

        /// <summary>
        /// When the source is an item held by a player, the holding player is used instead, so
        /// actions fired by a held item act on its holder.
        /// </summary>
        protected Component GetSource()
        {
            Component source = m_curEvent.Source as Component;
            if ( source is ModItem holdableSource && holdableSource.GetHoldingPlayer() )
            {
                source = holdableSource.GetHoldingPlayer();
            }
            return source;
        }

        protected Component GetReceiver()
        {
            Component receiver = m_curEvent.Receiver as Component;
            if ( receiver is ModItem holdableReceiver && holdableReceiver.GetHoldingPlayer() )
            {
                receiver = holdableReceiver.GetHoldingPlayer();
            }
            return receiver;
        }

        /// <summary>
        /// Set at the start of Execute, then read by GetSource, GetReceiver and subclasses while
        /// targets are handled.
        /// </summary>
        protected ModEvent m_curEvent;
        public override YieldInstruction Execute( ModEvent modEvent )
        {
            m_curEvent = modEvent;
            // Runs before any target is visited, so subclasses can reset per-run state.
            OnTargetActionExecute();
            if ( TargetSource )
            {
                Component source = GetSource();
                if ( source != null )
                {
                    ExecuteOnTarget( source );
                }
            }
            if ( TargetReceiver )
            {
                // The receiver is taken straight from the event, and a held item is not swapped
                // for its holder here.
                Component receiver = modEvent.Receiver as Component;
                if ( receiver != null )
                {
                    ExecuteOnTarget( receiver );
                }
            }
            if ( TargetCustom )
            {
                foreach ( Component target in Targets )
                {
                    if (target != null)
                    {
                        ExecuteOnTarget( target );
                    }
                }
            }
            // The base Execute runs only after every target is handled, and its result is returned
            // to the caller.
            return base.Execute( modEvent );
        }

        protected virtual void ExecuteOnTarget( Component component )
        {
        }

        protected virtual void OnTargetActionExecute()
        {

        }

        public override void DrawInspector()
        {
            base.DrawInspector();
            DrawToggleButtonSet();
            if ( TargetCustom )
                DrawTargets();
            ImGui.Separator();
        }

        private void DrawToggleButtonSet()
        {
            // Counts hidden buttons. With two or more hidden, at most one remains, and it is drawn
            // disabled so it cannot be toggled.
            bool disabled = false;
            bool[] flags = GetCalculatedHideFlags();
            int hides = 0;
            if (flags != null)
            {
                foreach(var flag in flags)
                {
                    if (flag)
                        hides++;
                }
                disabled = hides >= 2;
            } else
            {
                hides = 0;
            }
            int maxButtons = 3 - hides;
            ModEditorGui.StartItem( "Targets" );
            float cursorX = ImGui.GetCursorPos().x;
            // The free width is split evenly among the visible buttons; with one hidden, each of
            // the other two gets half.
            float buttonWidth = ( ImGui.GetWindowContentRegionWidth() - cursorX ) / maxButtons;
            var buttonSet = 0;
            bool drawnPrev = false;
            if( flags == null || !flags[0] )
            {
                buttonSet += ToggleButton( ModActionTargets.Source, TargetFlags.HasFlag( ModActionTargets.Source ), ActionEditorWindow.CurrentSourceName, buttonWidth, disabled );
                drawnPrev = true;
            }
            if( flags == null || !flags[1] )
            {
                if ( drawnPrev )
                    ImGui.SameLine();
                buttonSet += ToggleButton( ModActionTargets.Receiver, TargetFlags.HasFlag( ModActionTargets.Receiver ), ActionEditorWindow.CurrentReceiverName, buttonWidth, disabled );
                drawnPrev = true;
            }
            if( flags == null || !flags[2] )
            {
                if ( drawnPrev )
                    ImGui.SameLine();
                buttonSet += ToggleButton( ModActionTargets.Advanced, TargetFlags.HasFlag( ModActionTargets.Advanced ), width: buttonWidth, disabled: disabled );
            }
            // Hidden buttons add nothing, so their flags are cleared here. The new value is the
            // sum of the masks returned by the visible buttons.
            TargetFlags = (ModActionTargets)buttonSet;
            ModEditorGui.EndItem();
        }

        /// <summary>
        /// Renders a button that can be toggled. Returns a mask of the flag or 0.
        /// </summary>
        private int ToggleButton( ModActionTargets flag, bool active, string label = null, float width = 0f, bool disabled = false )
        {
            // Falls back to the flag's enum name when no label is given.
            if ( label == null )
                label = flag.ToString();
            ImGui.StartButtonStatus( !disabled );
            // An active button uses the hovered-header colour for both its normal and hover
            // states, and a click flips the state. PopStyleColor(2) removes both pushed colours.
            if ( active )
            {
                ImGui.PushStyleColor( ImGuiCol.Button, ImGui.GetStyleColorVec4( ImGuiCol.HeaderHovered ) );
                ImGui.PushStyleColor( ImGuiCol.ButtonHovered, ImGui.GetStyleColorVec4( ImGuiCol.HeaderHovered ) );
                if ( ImGui.Button( label, new Vector2( width, 0 ) ) )
                {
                    active = false;
                }
                ImGui.PopStyleColor( 2 );
            }
            else if ( ImGui.Button( label, new Vector2( width, 0 ) ) )
            {
                active = true;
            }
            ImGui.EndButtonStatus( !disabled );
            if ( active )
                return (int) flag;
            else
                return 0;
        }

        protected virtual bool[] GetHideFlags()
        {
            return new bool[3] { false, false, false };
        }

        /// <summary>
        /// Index 0 is source, 1 receiver and 2 advanced, and the editor window can force source
        /// hidden on top of the subclass's choice. This writes into the array GetHideFlags returns,
        /// which the shown overrides create anew on each call.
        /// </summary>
        private bool[] GetCalculatedHideFlags()
        {
            var flags = GetHideFlags();
            if( ActionEditorWindow.HideSourceFlag )
            {
                flags[0] = true;
            }
            return flags;
        }

        protected void DrawTargets()
        {
            ModEditorGui.DrawValue( this, "Targets", typeof( TargetAction ), GetAcceptedTargetType(), GetAdvancedTargetLabel() );
        }

        protected virtual System.Type GetAcceptedTargetType()
        {
            return typeof( Component[] );
        }
    }
}
