/*
 * Exposes a CharacterMover's tuning values to the mod editor, grouped under inspector headers for
 * movement, gravity, jumping, fast movement, slopes and scale. SetupComponents gets or adds the
 * mover, stores it in the base Component and then runs the base setup. Every property after that
 * is a plain pass-through, so the mover alone decides how the values are used. Nothing is
 * validated here, so a negative speed or a zero jump count reaches the mover unchanged.
 */
using UnityEngine;

[ModSerialized(typeof(CharacterMover), "Character Mover", "\uF70C", false, ModBehaviourLoadPriority.Default, ComponentIconColor.White, "Default", PummelModTypeFlags.All, true)]
public class ModCharacterMover : ModBehaviour
{
    /// <summary>
    /// Typed view over the base Component. Every property below dereferences it, so none may be
    /// used before SetupComponents has run.
    /// </summary>
    private CharacterMover m_characterMover
    {
        get => (CharacterMover)Component;
        set => Component = value;
    }

    public override void SetupComponents()
    {
        // The second argument is true while the active mod is in the editor or when this behaviour
        // is disabled. For example, an enabled mover in play mode passes false, while the same
        // mover opened in the editor passes true.
        m_characterMover = gameObject.GetOrAddBehaviour<CharacterMover>(GetIndex, WorkshopController.CurrentActiveMod.IsEditor || !enabled);
        // The mover is stored first, so the base setup sees Component already assigned.
        base.SetupComponents();
    }

    #region Movement

    [ModHeader("Movement", includeHorizontalRule: true)]
    public float maxSpeed
    {
        get => m_characterMover.maxSpeed;
        set => m_characterMover.maxSpeed = value;
    }

    public float acceleration
    {
        get => m_characterMover.acceleration;
        set => m_characterMover.acceleration = value;
    }

    public float deceleration
    {
        get => m_characterMover.deceleration;
        set => m_characterMover.deceleration = value;
    }

    public float airAcceleration
    {
        get => m_characterMover.airAcceleration;
        set => m_characterMover.airAcceleration = value;
    }

    public float airDeceleration
    {
        get => m_characterMover.airDeceleration;
        set => m_characterMover.airDeceleration = value;
    }


    [ModHeader("Gravity", includeHorizontalRule: true)]
    public bool useGravity
    {
        get => m_characterMover.useGravity;
        set => m_characterMover.useGravity = value;
    }

    public float gravity
    {
        get => m_characterMover.gravity;
        set => m_characterMover.gravity = value;
    }

    [ModHeader("Jumping", includeHorizontalRule: true)]
    public int maxJumps
    {
        get => m_characterMover.maxJumps;
        set => m_characterMover.maxJumps = value;
    }

    public float jumpLeewayTime
    {
        get => m_characterMover.jumpLeewayTime;
        set => m_characterMover.jumpLeewayTime = value;
    }

    public float jumpVelocity
    {
        get => m_characterMover.jumpVelocity;
        set => m_characterMover.jumpVelocity = value;
    }

    public float jumpVolume
    {
        get => m_characterMover.jumpVolume;
        set => m_characterMover.jumpVolume = value;
    }

    public AudioClip jumpSound
    {
        get => m_characterMover.jumpSound;
        set => m_characterMover.jumpSound = value;
    }

    [ModHeader("Fast Move", includeHorizontalRule: true)]
    public bool allowFastMove
    {
        get => m_characterMover.allowFastMove;
        set => m_characterMover.allowFastMove = value;
    }

    public float fastMoveMaxSpeed
    {
        get => m_characterMover.fastMoveMaxSpeed;
        set => m_characterMover.fastMoveMaxSpeed = value;
    }

    [ModHeader("Slope", includeHorizontalRule: true)]
    public float slopeAdjustMax
    {
        get => m_characterMover.slopeAdjustMax;
        set => m_characterMover.slopeAdjustMax = value;
    }

    public float slopeAdjustMin
    {
        get => m_characterMover.slopeAdjustMin;
        set => m_characterMover.slopeAdjustMin = value;
    }

    /// <summary>
    /// LayerMask converts implicitly to and from int. The mask can therefore round-trip as a plain
    /// integer through this property.
    /// </summary>
    public LayerMask slopeAdjustLayerMask
    {
        get => m_characterMover.slopeAdjustLayerMask;
        set => m_characterMover.slopeAdjustLayerMask = value;
    }

    [ModHeader("Other", includeHorizontalRule: true)]
    public float playerScale
    {
        get => m_characterMover.playerScale;
        set => m_characterMover.playerScale = value;
    }

    #endregion
}
