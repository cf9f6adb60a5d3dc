/*
 * Changes a minigame player's velocity by combining a direction vector, scaled by speed, with the
 * current velocity through an editor-chosen operation. ExecuteOnTarget acts only for the owning,
 * living player. It asks GetDir for a direction built from the direction type, the space and the
 * local-space choice, then writes the result through the player's CharacterMover. DrawInspector
 * shows the local-space picker only for Local space and the vector field only for the Custom
 * direction. DrawLocalTargetEnum relabels the local-space choices.
 */
using System;
using UnityEngine;
using WELLAVIO.Net;

namespace ModSystem.Logic
{
    [Serializable]
    [ModWikiPageURL("https://workshop.example/wiki/Change_Player_Velocity_Action")]
    [ModActionMeta("Change Player Velocity", IconType.Rabbit, IconColor.MinigameRed, "Modify a player's velocity.",
        ActionCategory.MinigameLogic, PummelModTypeFlags.Minigame, AdditionalActionUsageFlags.None)]
    public class ChangeVelocityAction : TargetAction
    {
        [SerializeField] private ModActionOperation m_operation = default;
        [SerializeField] private ModActionSpace m_space = default;
        [SerializeField] private VelocityDirection m_velocityDir = default;
        /// <summary>
        /// Chooses whose rotation and scale turn the direction into world space when m_space is
        /// Local; it has no effect in world space.
        /// </summary>
        [SerializeField] private LocalSpaceTarget m_localTarget = LocalSpaceTarget.Receiver;
        /// <summary>
        /// Read only for the Custom direction type, and kept at its entered length rather than
        /// normalized.
        /// </summary>
        [SerializeField] private Vector3 m_customDir = Vector3.zero;
        [SerializeField] private float m_speed = 1;

        

        public ChangeVelocityAction() : base(ModActionType.ChangeVelocity) { }

        protected override void ExecuteOnTarget(Component component)
        {
            if (component is SimpleModPlayer modPlayer)
            {
                // Do not run changes to velocity if the player is dead. 
                if (modPlayer.IsOwner == false || modPlayer.IsDead)
                    return;

                Component source = GetSource();
                Component receiver = GetReceiver();

                // The target's own transform is passed too, for the Target local-space choice.
                Vector3 dir = GetDir(m_velocityDir, m_space, m_localTarget, component.transform, source.transform, receiver.transform);
                dir *= m_speed;

                // Multiply and Divide work per axis. With a current velocity of (4, 2, 0) and dir
                // (0, 2, 0), Add gives (4, 4, 0), Subtract gives (4, 0, 0), Multiply gives (0, 4,
                // 0) and Set gives (0, 2, 0). Any other operation value leaves the velocity
                // unchanged.
                switch (m_operation)
                {
                    case ModActionOperation.Add:
                        modPlayer.CharacterMover.SetVelocity(modPlayer.CharacterMover.Velocity + dir);
                        break;
                    case ModActionOperation.Divide:
                        // Division is done as a per-axis multiply by the reciprocal of each dir
                        // component.
                        modPlayer.CharacterMover.SetVelocity(Vector3.Scale(modPlayer.CharacterMover.Velocity, new Vector3(1f / dir.x, 1f / dir.y, 1f / dir.z)));
                        break;
                    case ModActionOperation.Multiply:
                        modPlayer.CharacterMover.SetVelocity(Vector3.Scale(modPlayer.CharacterMover.Velocity, dir));
                        break;
                    case ModActionOperation.Set:
                        modPlayer.CharacterMover.SetVelocity(dir);
                        break;
                    case ModActionOperation.Subtract:
                        modPlayer.CharacterMover.SetVelocity(modPlayer.CharacterMover.Velocity - dir);
                        break;
                }
            }
        }

        /// <summary>
        /// The two towards-types are resolved first and return early, so they ignore space and
        /// local target. Every other type starts from a fixed axis or the custom vector, may be
        /// turned into a transform's space, and is normalized unless it is Custom.
        /// </summary>
        private Vector3 GetDir(VelocityDirection dirType, ModActionSpace space, LocalSpaceTarget localTarget, Transform target, Transform source, Transform receiver)
        {
            if (dirType == VelocityDirection.TowardsReceiver)
            {
                // A world-space vector from source to receiver, normalized so that speed alone
                // sets its length.
                Vector3 towardsTargetDir = receiver.transform.position - source.transform.position;
                return towardsTargetDir.normalized;
            }
            if (dirType == VelocityDirection.TowardsSource)
            {
                Vector3 towardsTargetDir = source.transform.position - receiver.transform.position;
                return towardsTargetDir.normalized;
            }

            Vector3 ret = Vector3.zero;

            switch (dirType)
            {
                case VelocityDirection.Up:
                    ret = Vector3.up;
                    break;
                case VelocityDirection.Down:
                    ret = Vector3.down;
                    break;
                case VelocityDirection.Left:
                    ret = Vector3.left;
                    break;
                case VelocityDirection.Right:
                    ret = Vector3.right;
                    break;
                case VelocityDirection.Forward:
                    ret = Vector3.forward;
                    break;
                case VelocityDirection.Backward:
                    ret = Vector3.back;
                    break;
                case VelocityDirection.Custom:
                    ret = m_customDir;
                    break;
            }

            if (space == ModActionSpace.Local)
            {
                Transform localSpaceTarget = null;

                // The value 0 selects the source transform.
                if ((int)localTarget == 0)
                {
                    if (source != null)
                    {
                        localSpaceTarget = source;
                    }
                }
                else if (localTarget == LocalSpaceTarget.Receiver)
                {
                    if (receiver != null)
                    {
                        localSpaceTarget = receiver;
                    }
                }
                else if (localTarget == LocalSpaceTarget.Target)
                {
                    if (target != null)
                    {
                        localSpaceTarget = target;
                    }
                }

                // If the chosen transform is null, the direction stays in world space.
                if (localSpaceTarget != null)
                {
                    // Multiplying by the matrix converts the Vector3 to a Vector4 with w = 0, so
                    // translation is dropped and only rotation and scale apply. For example,
                    // Forward on a transform turned 90° about Y becomes world right.
                    ret = localSpaceTarget.localToWorldMatrix * ret;
                }
            }

            

            // Custom velocity can be any size
            if (dirType != VelocityDirection.Custom)
            {
                // Normalizing here cancels any scale from the local transform, so only Custom
                // directions pick up that scale.
                ret = ret.normalized;
            }

            return ret;
        }
        public override void DrawInspector()
        {
            base.DrawInspector();

            m_speed = ModEditorGui.InputFloat("Speed", m_speed, false);
            m_operation = (ModActionOperation)ModEditorGui.InputEnum("Operation", typeof(ModActionOperation), (int)m_operation, false, null, null);
            m_space = (ModActionSpace)ModEditorGui.InputEnum("Space", typeof(ModActionSpace), (int)m_space, false, null, null);

            if (m_space == ModActionSpace.Local)
            {
                ImGui.Indent();
                DrawLocalTargetEnum();
                ImGui.Unindent();
            }
            
            m_velocityDir = (VelocityDirection)ModEditorGui.InputEnum("Direction Type", typeof(VelocityDirection), (int)m_velocityDir, false, null, null);
            if (m_velocityDir == VelocityDirection.Custom)
            {
                ImGui.Indent();
                ModEditorGui.InputVec3("Direction", ref m_customDir);
                ImGui.Unindent();
            }
        }

        /// <summary>
        /// Takes ModActionTargets's names, replaces the first three with the current source name,
        /// the receiver name and "Target", and passes them as labels for the LocalSpaceTarget
        /// choice. ModActionTargets must therefore have at least three names.
        /// </summary>
        protected void DrawLocalTargetEnum()
        {
            string[] modifierNames = Enum.GetNames(typeof(ModActionTargets));
            modifierNames[0] = ActionEditorWindow.CurrentSourceName;
            modifierNames[1] = ActionEditorWindow.CurrentReceiverName;
            modifierNames[2] = "Target";

            m_localTarget = (LocalSpaceTarget)ModEditorGui.InputEnum("Local Space Of", typeof(LocalSpaceTarget),
                (int)m_localTarget, false, null, modifierNames);
        }

        protected override bool[] GetHideFlags()
        {
            return new bool[3] { false, false, true };
        }
        /// <summary>
        /// This enum is stored in m_velocityDir, so reordering or inserting members changes what
        /// saved actions mean.
        /// </summary>
        private enum VelocityDirection
        {
            Up,
            Down,
            Left,
            Right,
            Forward,
            Backward,
            TowardsSource,
            TowardsReceiver,
            Custom
        }
    }
}
