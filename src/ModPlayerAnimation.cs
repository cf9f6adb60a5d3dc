/*
 * Exposes the settings of a PlayerAnimation component as properties of a mod behaviour so that the
 * class attribute can register them. SetupComponents finds or adds the PlayerAnimation on the same
 * GameObject and keeps it as the base Component. From then on, each property reads and writes that
 * component's field directly and holds no value of its own.
 */
using UnityEngine;
using Pummel;

[ModSerialized(typeof(PlayerAnimation), "Player Animation", "\uF1C9", false, ModBehaviourLoadPriority.Default, ComponentIconColor.White, "Default", PummelModTypeFlags.All, true)]
public class ModPlayerAnimation : ModBehaviour
{
    /// <summary>
    /// Typed view of the base Component. The getter casts it on each access, so whatever
    /// SetupComponents stored there is what all the forwarding properties below reach.
    /// </summary>
    private PlayerAnimation m_playerAnimation
    {
        get { return (PlayerAnimation)Component; }
        set { Component = value; }
    }

    public override void SetupComponents()
    {
        base.SetupComponents();
        // The base setup runs first, then the PlayerAnimation is fetched or added using this
        // behaviour's index. The last argument is true when the active mod is in the editor or
        // when this behaviour is disabled.
        m_playerAnimation = gameObject.GetOrAddBehaviour<PlayerAnimation>(GetIndex, WorkshopController.CurrentActiveMod.IsEditor || !enabled);
    }

    /// <summary>
    /// Each property from here down forwards straight to the same-named field of PlayerAnimation.
    /// The one exception is capePrefab, which maps to capeControllerPrefab.
    /// </summary>
    public SkinnedMeshRenderer skinnedRenderer { get { return m_playerAnimation.skinnedRenderer; } set { m_playerAnimation.skinnedRenderer = value; } }
    public GameObject capePrefab { get { return m_playerAnimation.capeControllerPrefab; } set { m_playerAnimation.capeControllerPrefab = value; } }
    public GameObject playerRagdoll { get { return m_playerAnimation.playerRagdoll; } set { m_playerAnimation.playerRagdoll = value; } }
    public bool spawnCape { get { return m_playerAnimation.spawnCape; } set { m_playerAnimation.spawnCape = value; } }
    public bool ignoreHat { get { return m_playerAnimation.ignoreHat; } set { m_playerAnimation.ignoreHat = value; } }
    public bool usePlayerRotation { get { return m_playerAnimation.usePlayerRotation; } set { m_playerAnimation.usePlayerRotation = value; } }
    public float playerRotationSpeed { get { return m_playerAnimation.playerRotationSpeed; } set { m_playerAnimation.playerRotationSpeed = value; } }
    public float movementLerpSpeed { get { return m_playerAnimation.movementLerpSpeed; } set { m_playerAnimation.movementLerpSpeed = value; } }
    public float impactVelocity { get { return m_playerAnimation.impactVelocity; } set { m_playerAnimation.impactVelocity = value; } }
    public float spineYOffset { get { return m_playerAnimation.spineYOffset; } set { m_playerAnimation.spineYOffset = value; } }
    public float spineZOffset { get { return m_playerAnimation.spineZOffset; } set { m_playerAnimation.spineZOffset = value; } }
    /// <summary>
    /// The two headers split the properties below into a footstep effects group and a footstep
    /// sound group for the mod's property display.
    /// </summary>
    [ModHeader("Footstep Effects", false)]
    public bool doFootStepEffects { get { return m_playerAnimation.doFootStepEffects; } set { m_playerAnimation.doFootStepEffects = value; } }
    public GameObject[] footStepEffects { get { return m_playerAnimation.footStepEffects; } set { m_playerAnimation.footStepEffects = value; } }
    public GameObject[] landEffects { get { return m_playerAnimation.landEffects; } set { m_playerAnimation.landEffects = value; } }
    [ModHeader("Footstep Sound", false)]
    public float footStepVolume { get { return m_playerAnimation.footStepVolume; } set { m_playerAnimation.footStepVolume = value; } }
    public bool pointSound { get { return m_playerAnimation.pointSound; } set { m_playerAnimation.pointSound = value; } }
    public AudioClip[] landSounds { get { return m_playerAnimation.landSounds; } set { m_playerAnimation.landSounds = value; } }
    public AudioClip[] footStepSounds { get { return m_playerAnimation.footStepSounds; } set { m_playerAnimation.footStepSounds = value; } }
}
