/*
 * Moves a particle trail along the board from a start node toward the nearest goal. Setup places
 * the trail and calls StartMove, which walks forward through the board's connections and builds a
 * spline from each node it passes. Update moves the trail along that spline each frame. When the
 * spline is done, or no path could be built, StopAndRemoveSelf stops the particles and destroys
 * the object.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class ObjectiveTrail : MonoBehaviour
{

    public void Setup(BoardNode startNode)
    {
        // The trail is parented to the top of the board root's hierarchy, not to the board root
        // itself.
        transform.parent = GameManager.BoardRoot.transform.root; 
        transform.position = startNode.NodePosition + offset;
        StartMove(startNode);
    }

    #region Spline Move
    [SerializeField] float m_moveSpeed = 12;
    [SerializeField] float m_acceleration = 12;

    readonly Vector3 offset = new Vector3(0, 0.75f, 0);

    /// <summary>
    /// This caps the walk: it only goes down at nodes that cost a step to pass, and it is never
    /// reset.
    /// </summary>
    int currentMoveSteps = 100; // total moves

    /// <summary>
    /// Speed starts at 12 and moves toward m_moveSpeed by m_acceleration each second. With the
    /// defaults, both are 12, so the speed stays constant.
    /// </summary>
    float m_moveVelocity = 12;

    readonly WELLAVIO.Utility.Spline m_moveSpline = new WELLAVIO.Utility.Spline();

    /// <summary>
    /// These transition types are the ones allowed when measuring the distance from a candidate
    /// node to the goal.
    /// </summary>
    private BoardNodeTransition[] m_particleAllowedToFollowTransitions = new BoardNodeTransition[]
    {
        BoardNodeTransition.Walking,
        BoardNodeTransition.Jumping,
        BoardNodeTransition.Teleport,
        BoardNodeTransition.RandomTeleport
    };

    public void Update()
    {
        // m_targetNode is only set once the walk has added a node. Before Setup, or if no path was
        // found, Update does nothing.
        if (m_hasFinished || m_targetNode == null)
        {
            return;
        }
        float step = m_moveVelocity * Time.deltaTime;
        // A false result means the end has not been reached yet. Any other result ends the trail.
        if (m_moveSpline.StepSpline(step) == false)
        {
            //Increase speed over time
            m_moveVelocity = Mathf.MoveTowards(m_moveVelocity, m_moveSpeed, m_acceleration * Time.deltaTime);

            //Rotation - spinning thingy
            Vector3 forward = Vector3.zero;

            Vector3 position = Vector3.zero;
            m_moveSpline.EvaluateSpline(m_moveSpline.CurrentStepT, ref position, ref forward);
            forward = -forward.normalized;

            transform.position = position + offset;
        }
        else
        {
            StopAndRemoveSelf();
        }
    }
    //Set our initial path and create the spline
    private void StartMove(BoardNode startNode)
    {
        m_moveVelocity = 12f;
        m_moveSpline.ResetStep();
        m_moveSpline.Clear();
        m_moveSpline.AddPoint(startNode.NodePosition);
        BoardNode currentNode = startNode;

        while (currentMoveSteps > 0)
        {
            List<BoardNode> connections = currentNode.GetConnectedNodes(BoardNodeConnectionDirection.Forward, BoardNodeTransition.Walking);
            // Union removes nodes that are reached by more than one kind of transition. This keeps
            // each neighbour once in the candidate list.
            connections = connections.Union(currentNode.GetConnectedNodes(BoardNodeConnectionDirection.Forward, BoardNodeTransition.Jumping)).ToList();
            List<BoardNode> teleportConnections = currentNode.GetConnectedNodes(BoardNodeConnectionDirection.Forward, BoardNodeTransition.Teleport);
            teleportConnections = teleportConnections.Union(currentNode.GetConnectedNodes(BoardNodeConnectionDirection.Forward, BoardNodeTransition.RandomTeleport)).ToList();
            connections = connections.Union(teleportConnections).ToList();

            //No moves check - end search
            if (connections.Count == 0)
            {
                break;
            }

            //Only one?
            if (connections.Count == 1)
            {
                currentNode = connections[0];

                //Don't move past a teleport node
                if (teleportConnections.Contains(currentNode))
                {
                    break;
                }
            }
            else
            {
                //Pick next node and add to list!
                int chosenIndex = -1;
                int chosenDistance = int.MaxValue;

                // The goal index does not depend on i. Each neighbour is scored by its distance to
                // the same goal, and the smallest distance wins. On a tie, the earlier neighbour
                // is kept.
                for (int i = 0; i < connections.Count; ++i)
                {
                    //Find the closest goal
                    int g = GameManager.Board.ClosestGoalIndex(null);
                    int tmpDist = GameManager.Board.DistToNode(connections[i], GameManager.Board.GoalNode[g], m_particleAllowedToFollowTransitions);
                    if (tmpDist < chosenDistance)
                    {
                        chosenIndex = i;
                        chosenDistance = tmpDist;
                    }
                }

                currentNode = connections[chosenIndex];

                //Don't move past a teleport node
                if (teleportConnections.Contains(currentNode))
                {
                    break;
                }
            }

            m_moveSpline.AddPoint(currentNode.NodePosition);
            m_targetNode = currentNode;
            if (currentNode.CostsAStepToPass())
            {
                currentMoveSteps--;
            }
            // Reaching a trophy node ends the path even if steps remain.
            if (currentNode.CurrentNodeType == BoardNodeType.Trophy)
            {
                break;
            }
        }

        // Fewer than two points means the start node had no usable forward move, so there is
        // nothing to animate.
        if (m_moveSpline.PointCount < 2)
        {
            StopAndRemoveSelf();
            return;
        }

        m_moveSpline.CalculateSpline(0.3f);
    }
    #endregion 

    #region GameplayEffects
    ParticleSystem[] m_particles;
    BoardNode m_targetNode;
    private void Awake()
    {
        m_particles = GetComponentsInChildren<ParticleSystem>();
    }
    bool m_hasFinished = false;
    /// <summary>
    /// Stop only ends emission, so existing particles can still play out during the five seconds
    /// before the object is destroyed.
    /// </summary>
    void StopAndRemoveSelf()
    {
        m_hasFinished = true;
        for (int i = 0; i < m_particles.Length; ++i)
        {
            m_particles[i].Stop();
        }
        Destroy(this.gameObject, 5);
    }
    #endregion
}
