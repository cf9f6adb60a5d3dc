using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Wraps a Unity NavMeshAgent, with its agent type, steering, obstacle avoidance and path finding
/// settings. It is offered in no mod type's component menu.
/// </summary>
[ModSerialized(typeof(NavMeshAgent), "Nav Mesh Agent", "\uF544", true, ModBehaviourLoadPriority.Default, ComponentIconColor.Blue, "Gameplay", PummelModTypeFlags.None, true)]
[ModCustomInspector(typeof(ModNavMeshAgentInspector))]
[DisallowMultipleComponent]
public class ModNavMeshAgent : ModBehaviour
{
    private NavMeshAgent m_navMeshAgent
    {
        // Cast from the base Component on every access. Every inspector member needs
        // SetupComponents to have run first, or it throws on null.
        get => (NavMeshAgent)Component;
        set => Component = value;
    }

    public override void SetupComponents()
    {
        // Set before base.SetupComponents runs, so Component already holds the agent then.
        m_navMeshAgent = gameObject.GetOrAddBehaviour<NavMeshAgent>(GetIndex, GetDisabledInEditor);
        base.SetupComponents();
    }

    #region Inspector Members
    /// <summary>
    /// Must be an agent type id from the project's navigation settings.
    /// </summary>
    public int agentTypeID
    {
        get => m_navMeshAgent.agentTypeID;
        set => m_navMeshAgent.agentTypeID = value;
    }

    public float baseOffset
    {
        get => m_navMeshAgent.baseOffset;
        set => m_navMeshAgent.baseOffset = value;
    }

    public float angularSpeed
    {
        get => m_navMeshAgent.angularSpeed;
        set => m_navMeshAgent.angularSpeed = value;
    }

    public float acceleration
    {
        get => m_navMeshAgent.acceleration;
        set => m_navMeshAgent.acceleration = value;
    }

    public float stoppingDistance
    {
        get => m_navMeshAgent.stoppingDistance;
        set => m_navMeshAgent.stoppingDistance = value;
    }

    public bool autoBraking
    {
        get => m_navMeshAgent.autoBraking;
        set => m_navMeshAgent.autoBraking = value;
    }

    public float radius
    {
        get => m_navMeshAgent.radius;
        set => m_navMeshAgent.radius = value;
    }

    public float height
    {
        get => m_navMeshAgent.height;
        set => m_navMeshAgent.height = value;
    }

    public ObstacleAvoidanceType obstacleAvoidanceType
    {
        get => m_navMeshAgent.obstacleAvoidanceType;
        set => m_navMeshAgent.obstacleAvoidanceType = value;
    }

    /// <summary>
    /// Named priority here but maps to avoidancePriority: 0–99, where a lower value is more
    /// important.
    /// </summary>
    public int priority
    {
        get => m_navMeshAgent.avoidancePriority;
        set => m_navMeshAgent.avoidancePriority = value;
    }

    public bool autoTraverseOffMeshLink
    {
        get => m_navMeshAgent.autoTraverseOffMeshLink;
        set => m_navMeshAgent.autoTraverseOffMeshLink = value;
    }

    public bool autoRepath
    {
        get => m_navMeshAgent.autoRepath;
        set => m_navMeshAgent.autoRepath = value;
    }

    /// <summary>
    /// A bitmask of nav mesh areas: bit n allows area n, and −1 allows all.
    /// </summary>
    public int areaMask
    {
        get => m_navMeshAgent.areaMask;
        set => m_navMeshAgent.areaMask = value;
    }
    #endregion
}
