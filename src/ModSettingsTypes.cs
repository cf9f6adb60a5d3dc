/*
 * Serializable value types that hold a mod's hit rules. SimpleModHitAction pairs a hit source with
 * a target and an effect such as kill, stun, knockdown, score or health change.
 * SimpleModHitCollision holds the layer masks and multi-hit mode used for collision checks. Both
 * keep their data in private fields marked SerializeField so Unity's serializer stores them, and
 * expose them through properties plus read-only flags that compare the stored enums.
 */
using System;

[Serializable()]
public struct SimpleModHitAction
{
    /// <summary>
    /// Defaults describe a kill on the receiver by any hit type with no score, health or stun
    /// change, so callers pass only the parts that differ.
    /// </summary>
    public SimpleModHitAction(SimpleModHitType type = SimpleModHitType.Anything, SimpleModActionTarget target = SimpleModActionTarget.Receiver, SimpleModHitActionType actionType = SimpleModHitActionType.Kill, int scoreToAdd = 0, int healthToAdd = 0, float stunDuration = 0)
    {
        m_type = type;
        m_target = target;
        m_actionType = actionType;
        m_scoreToAdd = scoreToAdd;
        m_healthToAdd = healthToAdd;
        m_stunDuration = stunDuration;
    }

    public SimpleModHitType HitType { get => m_type; set => m_type = value; }
    public SimpleModActionTarget HitTarget { get => m_target; set => m_target = value; }
    public SimpleModHitActionType ActionType { get => m_actionType; set => m_actionType = value; }
    public int ScoreToAdd { get => m_scoreToAdd; set => m_scoreToAdd = value; }
    public int HealthToAdd { get => m_healthToAdd; set => m_healthToAdd = value; }
    public float StunDuration { get => m_stunDuration; set => m_stunDuration = value; }
    /// <summary>
    /// Each flag is true for exactly one enum value, so a Punch action reports HitByPunch but not
    /// HitByAnything.
    /// </summary>
    public bool HitByAnything { get => m_type == SimpleModHitType.Anything; }
    public bool HitByPunch { get => m_type == SimpleModHitType.Punch; }
    public bool HitByBullet { get => m_type == SimpleModHitType.Bullet; }
    public bool IsStun { get => m_actionType == SimpleModHitActionType.Stun; }
    public bool IsKnockDown { get => m_actionType == SimpleModHitActionType.Knockdown; }
    /// <summary>
    /// Destroy counts as a kill as well, so IsKill treats both action types alike, while Stun and
    /// Knockdown each have their own flag.
    /// </summary>
    public bool IsKill { get => m_actionType == SimpleModHitActionType.Kill || m_actionType == SimpleModHitActionType.Destroy; }

    [UnityEngine.SerializeField]
    private SimpleModHitType m_type;
    [UnityEngine.SerializeField]
    private SimpleModActionTarget m_target;
    [UnityEngine.SerializeField]
    private SimpleModHitActionType m_actionType;
    [UnityEngine.SerializeField]
    private int m_scoreToAdd;
    [UnityEngine.SerializeField]
    private int m_healthToAdd;
    [UnityEngine.SerializeField]
    private float m_stunDuration;
}

[Serializable()]
public struct SimpleModHitCollision
{
    public UnityEngine.LayerMask HitLayer { get => m_hitLayer; }
    public UnityEngine.LayerMask BlockLayer { get => m_blockLayer; }
    /// <summary>
    /// Both flags read the same field, so at most one is true, and a value other than these two
    /// leaves both false.
    /// </summary>
    public bool HitAll { get => m_multiHit == SimpleModPunchMultiHit.HitAll; }
    public bool HitClosest { get => m_multiHit == SimpleModPunchMultiHit.HitClosest; }


    [UnityEngine.SerializeField]
    private UnityEngine.LayerMask m_hitLayer;
    [UnityEngine.SerializeField]
    private UnityEngine.LayerMask m_blockLayer;
    [UnityEngine.SerializeField]
    private SimpleModPunchMultiHit m_multiHit;
}
