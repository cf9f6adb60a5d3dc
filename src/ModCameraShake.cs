using UnityEngine;

[ModSerialized(typeof(CameraShake), "Camera Shake", "\uF2F1", false, ModBehaviourLoadPriority.Default, ComponentIconColor.White, "Camera", PummelModTypeFlags.All)]
public class ModCameraShake : ModBehaviour
{
    private CameraShake m_cameraShake {
        get { return (CameraShake)this.Component; }
        set { this.Component = value; }
    }

    public override void SetupComponents()
    {
        // Shake is added disabled in the editor, so it only plays at runtime.
        m_cameraShake = gameObject.GetOrAddBehaviour<CameraShake>(GetIndex, WorkshopController.CurrentActiveMod.IsEditor || !enabled);
    }

    [ModHeader("Camera Shake", true)]
    /// <summary>
    /// The method of camera shaking used.
    /// </summary>
    public CameraShakeType shakeType
    {
        get => m_cameraShake.shakeType;
        set => m_cameraShake.shakeType = value;
    }

    /// <summary>
    /// The camera shake falloff.
    /// </summary>
    public float dampner { get => m_cameraShake.dampner; set => m_cameraShake.dampner = value; }
    
    /// <summary>
    /// The camera shake offset.
    /// </summary>
    public float noiseScale { get => m_cameraShake.noiseScale; set => m_cameraShake.noiseScale = value; }

    [ModHeader("Rotational Variables", true)]
    /// <summary>
    /// The max yaw in the positive and negative directions.
    /// Shook object's rotation is offset by this value and maxYaw * -1.
    /// </summary>
    public float maxYaw { get => m_cameraShake.maxYaw; set => m_cameraShake.maxYaw = value; }

    /// <summary>
    /// The max pitch in the positive and negative directions.
    /// Shook object's rotation is offset by this value and maxPitch * -1.
    /// </summary>
    public float maxPitch { get => m_cameraShake.maxPitch; set => m_cameraShake.maxPitch = value; }

    /// <summary>
    /// The max roll in the positive and negative directions.
    /// Shook object's rotation is offset by this value and maRoll * -1;
    /// </summary>
    public float maxRoll { get => m_cameraShake.maxRoll; set => m_cameraShake.maxRoll = value; }

    [ModHeader("Translational Variables", true)]
    /// <summary>
    /// The max offset in a random direction from the object center.
    /// </summary>
    public float maxOffset { get => m_cameraShake.maxOffset; set => m_cameraShake.maxOffset = value; }
}
