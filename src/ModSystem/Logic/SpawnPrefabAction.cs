/*
 * Spawns a prefab, picked at random from a configured list, at an optional fixed world pose and at
 * each target with position and rotation offsets. Execute seeds a generator from the event so
 * every peer picks the same prefabs, then lets the base class visit targets in the order source,
 * receiver, advanced. When not parenting, GetPositions and GetOrientationEuler can gather poses to
 * carry in a SpawnPrefabActionEvent. ExecuteOnTarget then reads those by a running target index
 * instead of the local transforms.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Random = System.Random;

namespace ModSystem.Logic
{
    [ModWikiPageURL( "https://workshop.partygame.example/wiki/Spawn_Prefab_Action" )]
    [ModActionMeta( "Spawn Prefab", IconType.PrefabCubes, IconColor.PrefabBlue, "Spawn a prefab on a target and/or a world-space position.", ActionCategory.Utility, PummelModTypeFlags.All, AdditionalActionUsageFlags.None )]
    [System.Serializable]
    public class SpawnPrefabAction : TargetAction
    {
        [SerializeField]
        private ModAssetReference<PummelPrefab>[] m_prefabs = new ModAssetReference<PummelPrefab>[0];

        [SerializeField]
        private Vector3 m_position = Vector3.zero;

        [SerializeField]
        private Vector3 m_rotation = Vector3.zero;

        [SerializeField]
        private bool m_spawnAtPosition = false;

        [SerializeField]
        private bool m_parentToTarget = false;

        [SerializeField]
        private Vector3 m_targetPositionOffset = Vector3.zero;

        [SerializeField]
        private Vector3 m_targetRotationOffset = Vector3.zero;

        /// <summary>
        /// Set from the event in Execute and shared by every spawn in that run, with one Next call
        /// per prefab picked.
        /// </summary>
        private Random m_rand;

        public SpawnPrefabAction() : base( ModActionType.SpawnPrefab )
        {
        }

        /// <summary>
        /// An empty list yields an empty array; otherwise each reference's asset is returned in
        /// order. Setting wraps every prefab in a new reference.
        /// </summary>
        public PummelPrefab[] Prefabs
        {
            get
            {
                if(m_prefabs.Length == 0)
                    return new PummelPrefab[0];
                return m_prefabs.Select( s => s.Asset ).ToArray();
            }
            set
            {
                m_prefabs = value.Select( s => new ModAssetReference<PummelPrefab>( s ) ).ToArray();
            }
        }

        /// <summary>
        /// Index into the networked arrays for the target being handled. Execute resets it to zero,
        /// and each ExecuteOnTarget call advances it once, including for null targets.
        /// </summary>
        private int m_currentlyExecutingTargetIndex = 0;

        public override ModActionRunMode ActionRunMode => ModActionRunMode.ServerRelay;

        /// <summary>
        /// Parented spawns are placed from the target transform itself, so only unparented spawns
        /// with at least one target kind need positions sent.
        /// </summary>
        public bool ShouldNetworkTargetPositions() => TargetFlags != ModActionTargets.None && !m_parentToTarget;


        /// <summary>
        /// The list follows the base Execute order: source, then receiver, then each non-null
        /// advanced target. For example, Source and Advanced set with targets A, null, B give three
        /// positions (source, A, B), which ExecuteOnTarget reads at indexes 0, 1 and 2. Each offset
        /// is rotated into the target's frame by TransformDirection before being added.
        /// </summary>
        public Vector3[] GetPositions( ModEvent modEvent )
        {
            List< Vector3 > positions = new List< Vector3 >();
            if (TargetFlags.HasFlag( ModActionTargets.Source ))
            {
                Transform sourceTransform = (((modEvent.Source as Component)!).transform);
                positions.Add( sourceTransform.position + sourceTransform.TransformDirection( m_targetPositionOffset ) );
            }
            if (TargetFlags.HasFlag( ModActionTargets.Receiver ))
            {
                Transform receiverTransform = ((modEvent.Receiver as Component)!).transform;
                positions.Add( receiverTransform.position + receiverTransform.TransformDirection( m_targetPositionOffset ) );
            }
            if (TargetFlags.HasFlag( ModActionTargets.Advanced ))
            {
                // Like Execute, null targets are skipped, so the indexes stay aligned with it.
                foreach (Component component in Targets)
                {
                    if (component == null)
                    {
                        continue;
                    }
                    Transform transform = component.transform;
                    positions.Add( transform.position + transform.TransformDirection( m_targetPositionOffset ) );
                }
            }
            return positions.ToArray();
        }

        /// <summary>
        /// Built in the same order as GetPositions, so both arrays share indexes. The rotation
        /// offset is applied after the target's rotation, that is, in the target's own frame.
        /// </summary>
        public Vector3[] GetOrientationEuler( ModEvent modEvent )
        {
            List< Vector3 > eulerAngles = new List< Vector3 >();
            if (TargetFlags.HasFlag( ModActionTargets.Source ))
            {
                Transform sourceTransform = (((modEvent.Source as Component)!).transform);
                eulerAngles.Add( ( sourceTransform.rotation * Quaternion.Euler( m_targetRotationOffset ) ).eulerAngles );
            }
            if (TargetFlags.HasFlag( ModActionTargets.Receiver ))
            {
                Transform receiverTransform = ((modEvent.Receiver as Component)!).transform;
                eulerAngles.Add( ( receiverTransform.rotation * Quaternion.Euler( m_targetRotationOffset ) ).eulerAngles );
            }
            if (TargetFlags.HasFlag( ModActionTargets.Advanced ))
            {
                foreach (Component component in Targets)
                {
                    if (component == null)
                    {
                        continue;
                    }
                    eulerAngles.Add( ( component.transform.rotation * Quaternion.Euler( m_targetRotationOffset ) ).eulerAngles );
                }
            }
            return eulerAngles.ToArray();
        }

        public override YieldInstruction Execute( ModEvent modEvent )
        {
            // With no prefabs, nothing spawns and the base targeting does not run at all.
            if (m_prefabs.Length == 0)
                return null;
            // Must be set before base.Execute, which calls ExecuteOnTarget for each target. The
            // fixed-pose spawn draws first, so it takes the generator's first value and target
            // spawns follow.
            m_rand = modEvent.GetActionRandomness();
            if (m_spawnAtPosition)
            {
                GameManager.Board.SpawnPummelPrefab( m_prefabs[m_rand.Next(0, m_prefabs.Length)].Asset, m_position, Quaternion.Euler( m_rotation ), GameManager.Board.CurNetworkIDIndex );
            }
            m_currentlyExecutingTargetIndex = 0;
            return base.Execute( modEvent );
        }

        protected override void ExecuteOnTarget( Component component )
        {
            // A null target still advances the index, so later targets keep their slots.
            if (component == null)
            {
                Debug.LogError( "You have a Spawn Prefab action with an empty target!" );
                m_currentlyExecutingTargetIndex++;
                return;
            }
            Transform transform = component.transform;
            // Parenting passes the target transform as the last argument and always uses the live
            // transform, ignoring any networked positions.
            if (m_parentToTarget)
            {
                GameManager.Board.SpawnPummelPrefab( m_prefabs[m_rand.Next(0, m_prefabs.Length)].Asset, transform.position + transform.TransformDirection( m_targetPositionOffset ), transform.rotation * Quaternion.Euler( m_targetRotationOffset ), GameManager.Board.CurNetworkIDIndex, transform );
            } else {
                // A SpawnPrefabActionEvent brings poses computed elsewhere, and the index picks
                // this target's entry. The arrays must therefore hold one entry per visited
                // target.
                if (m_curEvent is SpawnPrefabActionEvent spawnPrefabActionEvent)
                {
                    GameManager.Board.SpawnPummelPrefab( m_prefabs[m_rand.Next(0, m_prefabs.Length)].Asset, spawnPrefabActionEvent.Positions[m_currentlyExecutingTargetIndex], Quaternion.Euler( spawnPrefabActionEvent.OrientationEulers[m_currentlyExecutingTargetIndex] ), GameManager.Board.CurNetworkIDIndex );
                } else {
                    // Without networked data, the pose comes from the local transform with the
                    // same offset rules as GetPositions.
                    GameManager.Board.SpawnPummelPrefab( m_prefabs[m_rand.Next(0, m_prefabs.Length)].Asset, transform.position + transform.TransformDirection( m_targetPositionOffset ), transform.rotation * Quaternion.Euler( m_targetRotationOffset ), GameManager.Board.CurNetworkIDIndex );
                }
            }
            m_currentlyExecutingTargetIndex++;
        }

        public override void DrawInspector()
        {
            base.DrawInspector();
            ModEditorGui.DrawValue( this, "Prefabs", typeof( SpawnPrefabAction ), typeof( PummelPrefab[] ), "Prefabs" );
            // Parenting and offsets apply only to targets, so their fields appear only when at
            // least one target kind is on.
            if(TargetFlags.HasFlag( ModActionTargets.Source ) || TargetFlags.HasFlag( ModActionTargets.Receiver ) || TargetFlags.HasFlag( ModActionTargets.Advanced ))
            {
                ModEditorGui.HelpMarker( "When the prefab is spawned, it will be a child of the target. This means it will move with the target in the scene.\n" +
                    "Leaving this disabled will not set a parent for the prefab.\n\n" +
                    "Note: This option will be ignored if the target is a player." );
                ModEditorGui.InputBool( "Parent To Target", ref m_parentToTarget );
                ModEditorGui.HelpMarker( "Enter an X, Y and Z value to offset the position of the prefab spawned at a target.\n" +
                    "When using 'Parent To Target' these values are in local space, otherwise they are in world space." );
                ModEditorGui.InputVec3( "Target Position Offset", ref m_targetPositionOffset );
                ModEditorGui.HelpMarker( "Enter the number of degrees to offset the rotation of the spawned prefab around the X, Y and Z axis.\n" +
                    "When using 'Parent To Target' these values are in local space, otherwise they are in world space." );
                ModEditorGui.InputVec3( "Target Rotation Offset", ref m_targetRotationOffset );
                ImGui.Separator();
            }
            ModEditorGui.HelpMarker( "Spawn a prefab at a given world position and rotation.\n" +
                    "This is in addition to the prefabs spawned at any of the targets set." );
            ModEditorGui.InputBool( "Spawn At Position", ref m_spawnAtPosition );
            if (m_spawnAtPosition)
            {
                ImGui.Indent( 16f );
                ModEditorGui.HelpMarker( "X, Y, Z position values in world space." );
                ModEditorGui.InputVec3( "Position", ref m_position );
                ModEditorGui.HelpMarker( "X, Y, Z euler angles (degrees) in world space." );
                ModEditorGui.InputVec3( "Rotation", ref m_rotation );
                ImGui.Unindent( 16f );
            }
            ImGui.TextWrapped( "TIP: Place a Logic Component on the prefab and use the 'On Enable' trigger to do any extra logic on the spawned prefab." );
        }

        protected override string GetAdvancedTargetLabel()
        {
            return "Transforms to Spawn Prefabs At";
        }

        protected override System.Type GetAcceptedTargetType()
        {
            return typeof( Transform[] );
        }
    }
}
