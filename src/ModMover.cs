using UnityEngine;

/// <summary>
/// Moves and turns its object at a constant speed while the mod plays, along and about axes of
/// the object's own orientation.
/// </summary>
[ModSerialized(typeof(ModMover), "Mover", "\uF0B2", true, ModBehaviourLoadPriority.Default, ComponentIconColor.White, "Gameplay", PummelModTypeFlags.All, true)]
[ModCustomInspector(typeof(ModMoverInspector))]
[DisallowMultipleComponent]
public class ModMover : ModBehaviour
{
    /// <summary>
    /// Unity saves the field as the member's int, so reordering or inserting members changes saved
    /// mods.
    /// </summary>
    public enum ModMoverDirection
    {
        Forward,
        Back,
        Up,
        Down,
        Right,
        Left,
        Custom
    }

    /// <summary>
    /// Also saved as an int. Its order differs from ModMoverDirection's: don't map one onto the
    /// other by value.
    /// </summary>
    public enum ModMoverRotationAxis
    {
        Up,
        Down,
        Forward,
        Back,
        Right,
        Left,
        Custom
    }

    [SerializeField] private ModMoverDirection m_directionType = ModMoverDirection.Forward;
    /// <summary>
    /// Kept but unused unless DirectionType is Custom.
    /// </summary>
    [SerializeField] private Vector3 m_direction = Vector3.forward;
    [SerializeField] private float m_speed = 1f;
    [SerializeField] private ModMoverRotationAxis m_rotationAxisType = ModMoverRotationAxis.Up;
    [SerializeField] private Vector3 m_rotationAxis = Vector3.up;
    /// <summary>
    /// Zero means no turning until a speed is set.
    /// </summary>
    [SerializeField] private float m_rotationSpeed = 0f;

    public ModMoverDirection DirectionType { get => m_directionType; set => m_directionType = value; }

    /// <summary>
    /// The direction used when DirectionType is Custom.
    /// </summary>
    public Vector3 Direction { get => m_direction; set => m_direction = value; }

    /// <summary>
    /// Units per second.
    /// </summary>
    public float Speed { get => m_speed; set => m_speed = value; }

    public ModMoverRotationAxis RotationAxisType { get => m_rotationAxisType; set => m_rotationAxisType = value; }

    /// <summary>
    /// The axis used when RotationAxisType is Custom.
    /// </summary>
    public Vector3 RotationAxis { get => m_rotationAxis; set => m_rotationAxis = value; }

    /// <summary>
    /// Degrees per second.
    /// </summary>
    public float RotationSpeed { get => m_rotationSpeed; set => m_rotationSpeed = value; }

    public override void SetupComponents()
    {
        // Adds no component of its own: the mover drives its own transform.
        base.SetupComponents();
    }

    /// <summary>
    /// Nothing moves while the mod is being edited.
    /// </summary>
    private void Update()
    {
        if (GetDisabledInEditor)
        {
            return;
        }

        // Self space, so the path turns with the object. Translation comes before rotation, so
        // each frame moves along last frame's heading. A negative Speed or RotationSpeed reverses.
        transform.Translate(GetDirection() * Speed * Time.deltaTime, Space.Self);
        transform.Rotate(GetRotationAxis(), RotationSpeed * Time.deltaTime, Space.Self);
    }

    private Vector3 GetDirection()
    {
        switch (DirectionType)
        {
            case ModMoverDirection.Forward: return Vector3.forward;
            case ModMoverDirection.Back: return Vector3.back;
            case ModMoverDirection.Up: return Vector3.up;
            case ModMoverDirection.Down: return Vector3.down;
            case ModMoverDirection.Right: return Vector3.right;
            case ModMoverDirection.Left: return Vector3.left;
            // Normalised so Speed is units per second whatever length Direction has. A zero vector
            // gives no movement.
            default: return Direction.normalized;
        }
    }

    private Vector3 GetRotationAxis()
    {
        switch (RotationAxisType)
        {
            case ModMoverRotationAxis.Up: return Vector3.up;
            case ModMoverRotationAxis.Down: return Vector3.down;
            case ModMoverRotationAxis.Forward: return Vector3.forward;
            case ModMoverRotationAxis.Back: return Vector3.back;
            case ModMoverRotationAxis.Right: return Vector3.right;
            case ModMoverRotationAxis.Left: return Vector3.left;
            // Normalised so only the axis's direction matters, not its length.
            default: return RotationAxis.normalized;
        }
    }
}
