/*
 * Wraps a Unity ParticleSystem and its ParticleSystemRenderer on one game object behind one flat
 * property per module or renderer setting. SetupComponents has to run first. It attaches both
 * components and gives the renderer a default material outside play mode. On the first setup of a
 * saved object only, it also copies the modules' curves and gradients into serialized fields.
 * Curve and gradient properties return those cached fields, and their setters write the module and
 * the field together when EqualsCurve or EqualsGradient finds a difference; most other properties
 * read and write the live module or renderer, skipping unchanged values. Changing duration,
 * prewarm or auto random seed restarts playback, and Prop supplies the mesh and fallback material
 * for mesh particles.
 */
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// This is an editor component for a Particle System.<br/>
/// Place it onto a game object with a Visual prefab to inherits its renderer.
/// </summary>
[DisallowMultipleComponent]
[ModWikiPageURL("https://workshop.example/wiki/Particle_System_Component")]
[ModSerialized(typeof(ParticleSystem), "Particle System", "\uF2DC", true, ModBehaviourLoadPriority.Default, ComponentIconColor.Purple, "Rendering", PummelModTypeFlags.All, true)]
[ModCustomInspector(typeof(ModParticleSystemInspector))]
[ModCustomGizmo(typeof(ModParticleSystemGizmo))]
[ModQuadGizmo]
public class ModParticleSystem : ModRenderer
{
    /// <summary>
    /// Not serialized, so loading does not restore it. SetupComponents fills it, and the renderer
    /// getters further down fetch it again when it is null. The renderer setters, the Prop setter
    /// and OnDestroy dereference it without that fallback, so they need a prior SetupComponents
    /// call or getter read.
    /// </summary>
    private ParticleSystemRenderer m_particleSystemRenderer;
    /// <summary>
    /// Has no field of its own: it stores the system in the inherited Component member and casts it
    /// back on every read. It therefore works only after SetupComponents has put a ParticleSystem
    /// there; a null Component casts to null, and any other component type makes the cast throw
    /// InvalidCastException.
    /// </summary>
    private ParticleSystem m_particleSystem { get => (ParticleSystem)Component; set => Component = value; }

    /// <summary>
    /// Serialized with the component, so it survives saving and reloading. The first
    /// SetupComponents call sets it. Later calls on the same saved object return before clearing
    /// Prop and re-reading module values, which keeps the cached curves and the chosen prop the
    /// user set up.
    /// </summary>
    [SerializeField] private bool m_setup = false;

    /// <summary>
    /// Nearly every property below dereferences m_particleSystem, so this must run before any of
    /// them is used. The component lookups and the default-material check run on every call; only
    /// the code after the m_setup test runs once per saved object.
    /// </summary>
    public override void SetupComponents()
    {
        // Asks the base class for a sphere-shaped clickable collider through its overload that
        // takes a collider type, before this class attaches its own components.
        base.SetupComponents(ModClickableColliderType.Sphere);
        // Assigning through the property stores the system in the inherited Component slot, which
        // every module accessor below reads back.
        m_particleSystem = gameObject.GetOrAddComponent<ParticleSystem>();
        m_particleSystemRenderer = gameObject.GetOrAddComponent<ParticleSystemRenderer>();
        // Outside play mode, a renderer with no material gets the asset with the GUID below. In
        // play mode a missing material is left missing. The asset's unityObjectAddressable is cast
        // to Material, so an asset of another type would throw here.
        if (!IsPlayMode && m_particleSystemRenderer.sharedMaterial == null) {
            m_particleSystemRenderer.sharedMaterial = (Material)WorkshopController.Instance.Assets.GetAssetWithGuid("0becfbb8-02d5-40fb-8ce5-053f4c1ebb06").unityObjectAddressable; //particle default unlit
        }
        
        if (m_setup) {
            return;
        }
        m_setup = true;
        // Setting Prop to null goes through its setter: the renderer mesh becomes null, and
        // because prop is null no material is taken from it. The setter needs
        // m_particleSystemRenderer, which is why this comes after the lookups above.
        Prop = null;
        // Seeds the cached fields from the system as it stands at first setup, so the getters,
        // which return those fields, start out matching the modules instead of default structs.
        ApplyValues();
    }

    #region serialization
    /// <summary>
    /// Serialized copies of the curve and gradient settings, one per property below (the alias
    /// properties share their X field). Getters return these copies and setters write copy and
    /// module together, so the values persist with the component. A module change made by other
    /// code is not reflected in the getter until ApplyValues copies the module again.
    /// </summary>
    [SerializeField]
    private ParticleSystem.MinMaxCurve StartDelay;
    [SerializeField]
    private ParticleSystem.MinMaxCurve StartLifetime;
    [SerializeField]
    private ParticleSystem.MinMaxCurve StartSpeed;
    [SerializeField]
    private ParticleSystem.MinMaxCurve StartSizeX;
    [SerializeField]
    private ParticleSystem.MinMaxCurve StartSizeY;
    [SerializeField]
    private ParticleSystem.MinMaxCurve StartSizeZ;
    [SerializeField]
    private ParticleSystem.MinMaxCurve StartRotationX;
    [SerializeField]
    private ParticleSystem.MinMaxCurve StartRotationY;
    [SerializeField]
    private ParticleSystem.MinMaxCurve StartRotationZ;
    [SerializeField]
    private ParticleSystem.MinMaxGradient StartColor;
    [SerializeField]
    private ParticleSystem.MinMaxCurve GravityModifier;
    [SerializeField]
    private ParticleSystem.MinMaxCurve RateOverTime;
    [SerializeField]
    private ParticleSystem.MinMaxCurve RateOverDistance;
    [SerializeField]
    private ParticleSystem.MinMaxCurve ArcSpeed;
    /// <summary>
    /// X, Y and Z hold the velocity-over-lifetime velocity curves, not positions; the Orbital and
    /// Radial fields that follow belong to the same module.
    /// </summary>
    [SerializeField]
    private ParticleSystem.MinMaxCurve X;
    [SerializeField]
    private ParticleSystem.MinMaxCurve Y;
    [SerializeField]
    private ParticleSystem.MinMaxCurve Z;
    [SerializeField]
    private ParticleSystem.MinMaxCurve OrbitalX;
    [SerializeField]
    private ParticleSystem.MinMaxCurve OrbitalY;
    [SerializeField]
    private ParticleSystem.MinMaxCurve OrbitalZ;
    [SerializeField]
    private ParticleSystem.MinMaxCurve OrbitalOffsetX;
    [SerializeField]
    private ParticleSystem.MinMaxCurve OrbitalOffsetY;
    [SerializeField]
    private ParticleSystem.MinMaxCurve OrbitalOffsetZ;
    [SerializeField]
    private ParticleSystem.MinMaxCurve Radial;
    [SerializeField]
    private ParticleSystem.MinMaxCurve SpeedModifier;
    /// <summary>
    /// Speed and SpeedX/Y/Z hold the limit-velocity module's limit curves, not a velocity; Drag
    /// comes from that module too.
    /// </summary>
    [SerializeField]
    private ParticleSystem.MinMaxCurve Speed;
    [SerializeField]
    private ParticleSystem.MinMaxCurve SpeedX;
    [SerializeField]
    private ParticleSystem.MinMaxCurve SpeedY;
    [SerializeField]
    private ParticleSystem.MinMaxCurve SpeedZ;
    [SerializeField]
    private ParticleSystem.MinMaxCurve Drag;
    /// <summary>
    /// Multiplier is the inherit-velocity curve; LifetimeByEmitterSpeedMultiplier is the separate
    /// lifetime-by-emitter-speed curve.
    /// </summary>
    [SerializeField]
    private ParticleSystem.MinMaxCurve Multiplier;
    [SerializeField]
    private ParticleSystem.MinMaxCurve LifetimeByEmitterSpeedMultiplier;
    [SerializeField]
    private ParticleSystem.MinMaxCurve ForceOverLifetimeX;
    [SerializeField]
    private ParticleSystem.MinMaxCurve ForceOverLifetimeY;
    [SerializeField]
    private ParticleSystem.MinMaxCurve ForceOverLifetimeZ;
    [SerializeField]
    private ParticleSystem.MinMaxGradient ColorOverLifetimeColor;
    [SerializeField]
    private ParticleSystem.MinMaxGradient ColorBySpeedColor;
    /// <summary>
    /// Backing field for the Prop property. Assigning it directly skips the setter, so the renderer
    /// mesh and fallback material would not follow the change.
    /// </summary>
    [SerializeField]
    private Prop prop;
    [SerializeField]
    private ParticleSystem.MinMaxCurve SizeOverLifetimeX;
    [SerializeField]
    private ParticleSystem.MinMaxCurve SizeOverLifetimeY;
    [SerializeField]
    private ParticleSystem.MinMaxCurve SizeOverLifetimeZ;
    [SerializeField]
    private ParticleSystem.MinMaxCurve SizeBySpeedSizeX;
    [SerializeField]
    private ParticleSystem.MinMaxCurve SizeBySpeedSizeY;
    [SerializeField]
    private ParticleSystem.MinMaxCurve SizeBySpeedSizeZ;
    [SerializeField]
    private ParticleSystem.MinMaxCurve RotationOverLifetimeX;
    [SerializeField]
    private ParticleSystem.MinMaxCurve RotationOverLifetimeY;
    [SerializeField]
    private ParticleSystem.MinMaxCurve RotationOverLifetimeZ;
    [SerializeField]
    private ParticleSystem.MinMaxCurve RotationBySpeedX;
    [SerializeField]
    private ParticleSystem.MinMaxCurve RotationBySpeedY;
    [SerializeField]
    private ParticleSystem.MinMaxCurve RotationBySpeedZ;
    [SerializeField]
    private ParticleSystem.MinMaxCurve ExternalForcesMultiplier;
    [SerializeField]
    private ParticleSystem.MinMaxCurve NoiseStrengthX;
    [SerializeField]
    private ParticleSystem.MinMaxCurve NoiseStrengthY;
    [SerializeField]
    private ParticleSystem.MinMaxCurve NoiseStrengthZ;
    [SerializeField]
    private ParticleSystem.MinMaxCurve NoiseScrollSpeed;
    [SerializeField]
    private ParticleSystem.MinMaxCurve NoiseRemapCurveX;
    [SerializeField]
    private ParticleSystem.MinMaxCurve NoiseRemapCurveY;
    [SerializeField]
    private ParticleSystem.MinMaxCurve NoiseRemapCurveZ;
    [SerializeField]
    private ParticleSystem.MinMaxCurve NoisePositionAmount;
    [SerializeField]
    private ParticleSystem.MinMaxCurve NoiseRotationAmount;
    [SerializeField]
    private ParticleSystem.MinMaxCurve NoiseSizeAmount;
    /// <summary>
    /// FrameOverTime and StartFrame belong to the texture sheet animation module; the Noise fields
    /// above belong to the noise module.
    /// </summary>
    [SerializeField]
    private ParticleSystem.MinMaxCurve FrameOverTime;
    [SerializeField]
    private ParticleSystem.MinMaxCurve StartFrame;

    /// <summary>
    /// When prewarm is on, stops the system and plays it again so it starts over from the prewarmed
    /// state. It reads prewarm and m_particleSystem, so the inherited Component slot must already
    /// hold the ParticleSystem when this runs.
    /// </summary>
    public override void OnAfterDeserialize() {
        if (prewarm) {
            m_particleSystem.Stop();
            m_particleSystem.Play();
        }
    }

    #endregion
    /////////////Start of cached properties////////////
    private void ApplyValues() {
        // Each module is read through a fresh accessor. The modules are views onto the live
        // system, so this captures whatever the component held at first setup, for example Unity's
        // defaults on a newly added ParticleSystem.
        StartDelay = m_particleSystem.main.startDelay;
        StartLifetime = m_particleSystem.main.startLifetime;
        StartSpeed = m_particleSystem.main.startSpeed;
        // StartSizeX is taken from main.startSize, matching the startSizeX property, which writes
        // main.startSize as well.
        StartSizeX = m_particleSystem.main.startSize;
        StartSizeY = m_particleSystem.main.startSizeY;
        StartSizeZ = m_particleSystem.main.startSizeZ;
        StartRotationX = m_particleSystem.main.startRotationX;
        StartRotationY = m_particleSystem.main.startRotationY;
        StartRotationZ = m_particleSystem.main.startRotationZ;
        GravityModifier = m_particleSystem.main.gravityModifier;
        RateOverTime = m_particleSystem.emission.rateOverTime;
        rateOverDistance = m_particleSystem.emission.rateOverDistance;
        // Only arcSpeed is cached from the shape module; the other shape settings are read live by
        // their properties and need no copy here.
        ArcSpeed = m_particleSystem.shape.arcSpeed;
        X = m_particleSystem.velocityOverLifetime.x;
        Y = m_particleSystem.velocityOverLifetime.y;
        Z = m_particleSystem.velocityOverLifetime.z;
        OrbitalX = m_particleSystem.velocityOverLifetime.orbitalX;
        OrbitalY = m_particleSystem.velocityOverLifetime.orbitalY;
        OrbitalZ = m_particleSystem.velocityOverLifetime.orbitalZ;
        OrbitalOffsetX = m_particleSystem.velocityOverLifetime.orbitalOffsetX;
        OrbitalOffsetY = m_particleSystem.velocityOverLifetime.orbitalOffsetY;
        OrbitalOffsetZ = m_particleSystem.velocityOverLifetime.orbitalOffsetZ;
        Radial = m_particleSystem.velocityOverLifetime.radial;
        SpeedModifier = m_particleSystem.velocityOverLifetime.speedModifier;
        // The four speed fields come from the limit-velocity module's limit, limitX, limitY and
        // limitZ curves.
        Speed = m_particleSystem.limitVelocityOverLifetime.limit;
        SpeedX = m_particleSystem.limitVelocityOverLifetime.limitX;
        SpeedY = m_particleSystem.limitVelocityOverLifetime.limitY;
        SpeedZ = m_particleSystem.limitVelocityOverLifetime.limitZ;
        Drag = m_particleSystem.limitVelocityOverLifetime.drag;
        // Multiplier comes from inheritVelocity.curve, and the line after it from the
        // lifetime-by-emitter-speed module's own curve.
        Multiplier = m_particleSystem.inheritVelocity.curve;
        LifetimeByEmitterSpeedMultiplier = m_particleSystem.lifetimeByEmitterSpeed.curve;
        ForceOverLifetimeX = m_particleSystem.forceOverLifetime.x;
        ForceOverLifetimeY = m_particleSystem.forceOverLifetime.y;
        ForceOverLifetimeZ = m_particleSystem.forceOverLifetime.z;
        SizeOverLifetimeX = m_particleSystem.sizeOverLifetime.x;
        SizeOverLifetimeY = m_particleSystem.sizeOverLifetime.y;
        SizeOverLifetimeZ = m_particleSystem.sizeOverLifetime.z;
        SizeBySpeedSizeX = m_particleSystem.sizeBySpeed.x;
        SizeBySpeedSizeY = m_particleSystem.sizeBySpeed.y;
        SizeBySpeedSizeZ = m_particleSystem.sizeBySpeed.z;
        RotationOverLifetimeX = m_particleSystem.rotationOverLifetime.x;
        RotationOverLifetimeY = m_particleSystem.rotationOverLifetime.y;
        RotationOverLifetimeZ = m_particleSystem.rotationOverLifetime.z;
        RotationBySpeedX = m_particleSystem.rotationBySpeed.x;
        RotationBySpeedY = m_particleSystem.rotationBySpeed.y;
        RotationBySpeedZ = m_particleSystem.rotationBySpeed.z;
        ExternalForcesMultiplier = m_particleSystem.externalForces.multiplierCurve;
        // Texture sheet frames are captured before the noise curves; the order of these
        // independent reads does not matter, since each only copies one value.
        StartFrame = m_particleSystem.textureSheetAnimation.startFrame;
        FrameOverTime = m_particleSystem.textureSheetAnimation.frameOverTime;
        NoiseStrengthX = m_particleSystem.noise.strengthX;
        NoiseStrengthY = m_particleSystem.noise.strengthY;
        NoiseStrengthZ = m_particleSystem.noise.strengthZ;
        NoiseScrollSpeed = m_particleSystem.noise.scrollSpeed;
        NoiseRemapCurveX = m_particleSystem.noise.remapX;
        NoiseRemapCurveY = m_particleSystem.noise.remapY;
        NoiseRemapCurveZ = m_particleSystem.noise.remapZ;
        NoisePositionAmount = m_particleSystem.noise.positionAmount;
        NoiseRotationAmount = m_particleSystem.noise.rotationAmount;
        NoiseSizeAmount = m_particleSystem.noise.sizeAmount;
        StartColor = m_particleSystem.main.startColor;
        ColorOverLifetimeColor = m_particleSystem.colorOverLifetime.color;
        ColorBySpeedColor = m_particleSystem.colorBySpeed.color;
        Alignment = m_particleSystemRenderer.alignment;
    }

    /// <summary>
    /// Runs the base cleanup first, then destroys the renderer this class fetched. Unity's Destroy
    /// takes effect at the end of the current frame, not at once.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        Destroy(m_particleSystemRenderer);
    }

    /// <summary>
    /// Unity does not accept a duration change while the system is playing. A changed value is
    /// therefore written between a stop that also clears live particles and a fresh Play. An
    /// unchanged value leaves playback alone. For example, going from 5 to 2 clears the particles
    /// on screen and restarts a 2-second cycle.
    /// </summary>
    public float duration { get => m_particleSystem.main.duration; set 
        {
            // Module accessors return structs. C# rejects assigning to a member of a struct
            // returned by a property, so a local copy is taken, and writes through that copy still
            // reach the live system. Every setter below that touches a module uses the same
            // pattern.
            var main = m_particleSystem.main;
            if (main.duration != value) {
                m_particleSystem.Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear);
                main.duration = value;
                m_particleSystem.Play();
            }
        }
    }
    /// <summary>
    /// Play runs only when the value actually changes, and it runs before loop is written; setting
    /// the same value does not start playback.
    /// </summary>
    public bool looping { get => m_particleSystem.main.loop; set 
        {
            var main = m_particleSystem.main;
            if (main.loop != value) {
                m_particleSystem.Play(); //fix cases of it not being playing
                main.loop = value;
            }
        }
    }
    /// <summary>
    /// Unlike duration, the new flag is written first. The system is then stopped with the default
    /// Stop and played again, so the change shows up as a restart. With prewarm on, a looping
    /// system restarts as if one full cycle had already run.
    /// </summary>
    public bool prewarm { get => m_particleSystem.main.prewarm; set 
        {
            var main = m_particleSystem.main;
            if (main.prewarm != value) {
                main.prewarm = value;
                m_particleSystem.Stop();
                m_particleSystem.Play();
            }
        }
    }

    /// <summary>
    /// The getter returns the cached StartDelay, not the module. The setter compares the module's
    /// live value with EqualsCurve; on a difference, one chained assignment writes value to the
    /// field and then to the module. The remaining curve and gradient properties follow this
    /// pattern.
    /// </summary>
    public ParticleSystem.MinMaxCurve startDelay { get => StartDelay; set 
    {
        var main = m_particleSystem.main;
        if (!main.startDelay.EqualsCurve(value)) {
                main.startDelay = StartDelay = value;
        }
    } }
    public ParticleSystem.MinMaxCurve startLifetime { get => StartLifetime; set 
    {
        var main = m_particleSystem.main;
        if (!main.startLifetime.EqualsCurve(value)) {
                main.startLifetime = StartLifetime = value;
        }
    } }
    public ParticleSystem.MinMaxCurve startSpeed { get => StartSpeed; set 
    {
        var main = m_particleSystem.main;
        if (!main.startSpeed.EqualsCurve(value)) {
                main.startSpeed = StartSpeed = value;
        }
    } }
    /// <summary>
    /// A plain flag with no cached field, so it is read live. When false, Unity sizes particles
    /// uniformly from startSize and leaves startSizeY and startSizeZ unused.
    /// </summary>
    public bool startSize3D { get => m_particleSystem.main.startSize3D; set 
    {
        var main = m_particleSystem.main;
        if (main.startSize3D != value) {
                main.startSize3D = value;
        }
    } }

    /// <summary>
    /// This alias forwards to startSizeX, so it updates both the main module and the copy.
    /// </summary>
    public ParticleSystem.MinMaxCurve startSize { get => startSizeX; set => startSizeX = value; }
    /// <summary>
    /// Writes main.startSize, the curve Unity uses for the X axis and for the single size when
    /// startSize3D is off. The startSize alias above lands here too, so both names share
    /// StartSizeX.
    /// </summary>
    public ParticleSystem.MinMaxCurve startSizeX { get => StartSizeX; set 
    {
        var main = m_particleSystem.main;
        if (!main.startSize.EqualsCurve(value)) {
                main.startSize = StartSizeX = value;
        }
    } }
    public ParticleSystem.MinMaxCurve startSizeY { get => StartSizeY; set 
    {
        var main = m_particleSystem.main;
        if (!main.startSizeY.EqualsCurve(value)) {
                main.startSizeY = StartSizeY = value;
        }
    } }
    public ParticleSystem.MinMaxCurve startSizeZ { get => StartSizeZ; set 
    {
        var main = m_particleSystem.main;
        if (!main.startSizeZ.EqualsCurve(value)) {
                main.startSizeZ = StartSizeZ = value;
        }
    } }
    /// <summary>
    /// Read live like startSize3D. It decides whether the three rotation curves below apply per
    /// axis.
    /// </summary>
    public bool startRotation3D { get => m_particleSystem.main.startRotation3D; set 
    {
        var main = m_particleSystem.main;
        if (main.startRotation3D != value) {
                main.startRotation3D = value;
        }
    } }
    /// <summary>
    /// Unity takes start rotation curves in radians, so a 90 degree start rotation is stored as
    /// about 1.571.
    /// </summary>
    public ParticleSystem.MinMaxCurve startRotationX { get => StartRotationX; set 
    {
        var main = m_particleSystem.main;
        if (!main.startRotationX.EqualsCurve(value)) {
                main.startRotationX = StartRotationX = value;
        }
    } }
    public ParticleSystem.MinMaxCurve startRotationY { get => StartRotationY; set 
    {
        var main = m_particleSystem.main;
        if (!main.startRotationY.EqualsCurve(value)) {
                main.startRotationY = StartRotationY = value;
        }
    } }
    public ParticleSystem.MinMaxCurve startRotationZ { get => StartRotationZ; set 
    {
        var main = m_particleSystem.main;
        if (!main.startRotationZ.EqualsCurve(value)) {
                main.startRotationZ = StartRotationZ = value;
        }
    } }
    /// <summary>
    /// A proportion from 0 to 1 of particles that spin the opposite way; 0.5 flips about half of
    /// them.
    /// </summary>
    public float flipRotation { get => m_particleSystem.main.flipRotation; set 
    {
        var main = m_particleSystem.main;
        if (main.flipRotation != value) {
                main.flipRotation = value;
        }
    } }

    /// <summary>
    /// Compared with EqualsGradient because the value is a MinMaxGradient; otherwise it keeps the
    /// same cached-copy pattern as the curves.
    /// </summary>
    public ParticleSystem.MinMaxGradient startColor { get => StartColor; set 
    {
        var main = m_particleSystem.main;
        if (!main.startColor.EqualsGradient(value)) {
                main.startColor = StartColor = value;
        }
    } }
    /// <summary>
    /// Scales physics gravity for the particles: 0 leaves them unaffected, 1 applies full gravity,
    /// and -1 makes them rise.
    /// </summary>
    public ParticleSystem.MinMaxCurve gravityModifier { get => GravityModifier; set 
    {
        var main = m_particleSystem.main;
        if (!main.gravityModifier.EqualsCurve(value)) {
                main.gravityModifier = GravityModifier = value;
        }
    } }
    /// <summary>
    /// Settings without a cached field, from here on, read the live module in the getter and write
    /// it only when the value differs.
    /// </summary>
    public ParticleSystemSimulationSpace simulationSpace { get => m_particleSystem.main.simulationSpace; set 
    {
        var main = m_particleSystem.main;
        if (main.simulationSpace != value) {
                main.simulationSpace = value;
        }
    } }
    /// <summary>
    /// Multiplies the rate at which the system ages; 2 plays a 4-second effect in 2 seconds.
    /// </summary>
    public float simulationSpeed { get => m_particleSystem.main.simulationSpeed; set 
    {
        var main = m_particleSystem.main;
        if (main.simulationSpeed != value) {
                main.simulationSpeed = value;
        }
    } }
    /// <summary>
    /// When true the system ignores Time.timeScale, so it keeps animating while the game is paused
    /// with a time scale of 0.
    /// </summary>
    public bool useUnscaledTime { get => m_particleSystem.main.useUnscaledTime; set 
    {
        var main = m_particleSystem.main;
        if (main.useUnscaledTime != value) {
                main.useUnscaledTime = value;
        }
    } }
    public ParticleSystemScalingMode scalingMode { get => m_particleSystem.main.scalingMode; set 
    {
        var main = m_particleSystem.main;
        if (main.scalingMode != value) {
                main.scalingMode = value;
        }
    } }
    public bool playOnAwake { get => m_particleSystem.main.playOnAwake; set 
    {
        var main = m_particleSystem.main;
        if (main.playOnAwake != value) {
                main.playOnAwake = value;
        }
    } }
    public ParticleSystemEmitterVelocityMode emitterVelocityMode { get => m_particleSystem.main.emitterVelocityMode; set 
    {
        var main = m_particleSystem.main;
        if (main.emitterVelocityMode != value) {
                main.emitterVelocityMode = value;
        }
    } }
    /// <summary>
    /// Caps the number of live particles. At the cap Unity emits no new ones until some die.
    /// </summary>
    public int maxParticles { get => m_particleSystem.main.maxParticles; set 
    {
        var main = m_particleSystem.main;
        if (main.maxParticles != value) {
                main.maxParticles = value;
        }
    } }
    /// <summary>
    /// Handled like duration: the system is stopped and cleared before the flag changes and then
    /// played again, so the new seeding takes effect from a clean start.
    /// </summary>
    public bool autoRandomSeed { get => m_particleSystem.useAutoRandomSeed; set 
    {
        if (m_particleSystem.useAutoRandomSeed != value) {
                m_particleSystem.Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear);
                m_particleSystem.useAutoRandomSeed = value;
                m_particleSystem.Play();
        }
    } }
    public uint randomSeed { get => m_particleSystem.randomSeed; set 
    {
        if (m_particleSystem.randomSeed != value) {
        }
    } }
    public ParticleSystemStopAction stopAction { get => m_particleSystem.main.stopAction; set 
    {
        var main = m_particleSystem.main;
        if (main.stopAction != value) {
                main.stopAction = value;
        }
    } }
    public ParticleSystemCullingMode cullingMode { get => m_particleSystem.main.cullingMode; set 
    {
        var main = m_particleSystem.main;
        if (main.cullingMode != value) {
                main.cullingMode = value;
        }
    } }
    public ParticleSystemRingBufferMode ringBufferMode { get => m_particleSystem.main.ringBufferMode; set 
    {
        var main = m_particleSystem.main;
        if (main.ringBufferMode != value) {
                main.ringBufferMode = value;
        }
    } }
    /// <summary>
    /// Disabling emission stops new particles while live ones finish their lifetime; the rate
    /// curves keep their values.
    /// </summary>
    public bool emissionEnabled { get => m_particleSystem.emission.enabled; set 
    {
        var emission = m_particleSystem.emission;
        if (emission.enabled != value) {
                emission.enabled = value;
        }
    } }
    /// <summary>
    /// Particles per second. A constant 10 with a 2-second duration emits about 20 per cycle.
    /// </summary>
    public ParticleSystem.MinMaxCurve rateOverTime { get => RateOverTime; set 
    {
        var emission = m_particleSystem.emission;
        if (!emission.rateOverTime.EqualsCurve(value)) {
                emission.rateOverTime = RateOverTime = value;
        }
    } }
    /// <summary>
    /// Particles per unit of distance the emitter moves, so it adds nothing while the system stands
    /// still.
    /// </summary>
    public ParticleSystem.MinMaxCurve rateOverDistance { get => RateOverDistance; set 
    {
        var emission = m_particleSystem.emission;
        if (!emission.rateOverDistance.EqualsCurve(value)) {
                emission.rateOverDistance = RateOverDistance = value;
        }
    } }
    /// <summary>
    /// The getter allocates a new array sized to burstCount on every read and fills it from the
    /// module, so editing that array changes nothing until it is assigned back. The setter hands
    /// the array to SetBursts without a change check; an empty array leaves the system with no
    /// bursts. Calling a method on the struct accessor reaches the live system, so no local copy is
    /// needed here.
    /// </summary>
    public ParticleSystem.Burst[] emissionBursts { 
        get {var bursts = new ParticleSystem.Burst[m_particleSystem.emission.burstCount]; m_particleSystem.emission.GetBursts(bursts); return bursts; }
        set 
        {
            m_particleSystem.emission.SetBursts(value);
        }
    }
    public bool shapeEnabled { get => m_particleSystem.shape.enabled; set 
    {
        var shape = m_particleSystem.shape;
        if (shape.enabled != value) {
                shape.enabled = value;
        }
    } }
    /// <summary>
    /// Selects which emitter shape the settings below describe. Settings that the current shape
    /// does not use keep their values and apply again if the shape is switched back.
    /// </summary>
    public ParticleSystemShapeType shapeType { get => m_particleSystem.shape.shapeType; set 
    {
        var shape = m_particleSystem.shape;
        if (shape.shapeType != value) {
                shape.shapeType = value;
        }
    } }
    /// <summary>
    /// Cone opening angle in degrees; 0 emits along a single direction.
    /// </summary>
    public float angle { get => m_particleSystem.shape.angle; set 
    {
        var shape = m_particleSystem.shape;
        if (shape.angle != value) {
                shape.angle = value;
        }
    } }
    public float radius { get => m_particleSystem.shape.radius; set 
    {
        var shape = m_particleSystem.shape;
        if (shape.radius != value) {
                shape.radius = value;
        }
    } }
    /// <summary>
    /// 0 emits from the shape's surface only and 1 from its whole volume; 0.5 uses the outer half
    /// of the radius.
    /// </summary>
    public float radiusThickness { get => m_particleSystem.shape.radiusThickness; set 
    {
        var shape = m_particleSystem.shape;
        if (shape.radiusThickness != value) {
                shape.radiusThickness = value;
        }
    } }
    public Vector3 boxThickness { get => m_particleSystem.shape.boxThickness; set 
    {
        var shape = m_particleSystem.shape;
        if (shape.boxThickness != value) {
                shape.boxThickness = value;
        }
    } }
    /// <summary>
    /// Portion of the circle used, in degrees; 180 emits from half the circle only.
    /// </summary>
    public float arc { get => m_particleSystem.shape.arc; set 
    {
        var shape = m_particleSystem.shape;
        if (shape.arc != value) {
                shape.arc = value;
        }
    } }
    public ParticleSystemShapeMultiModeValue arcMode { get => m_particleSystem.shape.arcMode; set 
    {
        var shape = m_particleSystem.shape;
        if (shape.arcMode != value) {
                shape.arcMode = value;
        }
    } }
    /// <summary>
    /// Spacing of allowed emission points along the arc as a fraction of it; 0 allows any point,
    /// and 0.25 allows positions at quarter steps.
    /// </summary>
    public float arcSpread { get => m_particleSystem.shape.arcSpread; set 
    {
        var shape = m_particleSystem.shape;
        if (shape.arcSpread != value) {
                shape.arcSpread = value;
        }
    } }
    public ParticleSystem.MinMaxCurve arcSpeed { get => ArcSpeed; set 
    {
        var shape = m_particleSystem.shape;
        if (!shape.arcSpeed.EqualsCurve(value)) {
                shape.arcSpeed = ArcSpeed = value;
        }
    } }
    public float length { get => m_particleSystem.shape.length; set 
    {
        var shape = m_particleSystem.shape;
        if (shape.length != value) {
                shape.length = value;
        }
    } }
    public float donutRadius { get => m_particleSystem.shape.donutRadius; set 
    {
        var shape = m_particleSystem.shape;
        if (shape.donutRadius != value) {
                shape.donutRadius = value;
        }
    } }
    /// <summary>
    /// Position, rotation and scale here move the emission shape relative to the game object; they
    /// do not change the object's own transform.
    /// </summary>
    public Vector3 position { get => m_particleSystem.shape.position; set 
    {
        var shape = m_particleSystem.shape;
        if (shape.position != value) {
                shape.position = value;
        }
    } }
    public Vector3 rotation { get => m_particleSystem.shape.rotation; set 
    {
        var shape = m_particleSystem.shape;
        if (shape.rotation != value) {
                shape.rotation = value;
        }
    } }
    public Vector3 scale { get => m_particleSystem.shape.scale; set 
    {
        var shape = m_particleSystem.shape;
        if (shape.scale != value) {
                shape.scale = value;
        }
    } }
    public bool alignToDirection { get => m_particleSystem.shape.alignToDirection; set 
    {
        var shape = m_particleSystem.shape;
        if (shape.alignToDirection != value) {
                shape.alignToDirection = value;
        }
    } }
    /// <summary>
    /// Despite its name, this maps to the shape module's randomDirectionAmount: 0 keeps the shape's
    /// direction and 1 makes it fully random.
    /// </summary>
    public float randomizeDirection { get => m_particleSystem.shape.randomDirectionAmount; set 
    {
        var shape = m_particleSystem.shape;
        if (shape.randomDirectionAmount != value) {
                shape.randomDirectionAmount = value;
        }
    } }
    public float sphericalDirectionAmount { get => m_particleSystem.shape.sphericalDirectionAmount; set 
    {
        var shape = m_particleSystem.shape;
        if (shape.sphericalDirectionAmount != value) {
                shape.sphericalDirectionAmount = value;
        }
    } }
    public float randomPositionAmount { get => m_particleSystem.shape.randomPositionAmount; set 
    {
        var shape = m_particleSystem.shape;
        if (shape.randomPositionAmount != value) {
                shape.randomPositionAmount = value;
        }
    } }
    public bool velocityOverLifeTimeEnabled { get => m_particleSystem.velocityOverLifetime.enabled; set 
    {
        var velocityOverLifetime = m_particleSystem.velocityOverLifetime;
        if (velocityOverLifetime.enabled != value) {
                velocityOverLifetime.enabled = value;
        }
    } }
    /// <summary>
    /// x, y and z are velocity curves along each axis in the space chosen by the space property
    /// below, not positions.
    /// </summary>
    public ParticleSystem.MinMaxCurve x { get => X; set 
    {
        var velocityOverLifetime = m_particleSystem.velocityOverLifetime;
        if (!velocityOverLifetime.x.EqualsCurve(value)) {
                velocityOverLifetime.x = X = value;
        }
    } }
    public ParticleSystem.MinMaxCurve y { get => Y; set 
    {
        var velocityOverLifetime = m_particleSystem.velocityOverLifetime;
        if (!velocityOverLifetime.y.EqualsCurve(value)) {
                velocityOverLifetime.y = Y = value;
        }
    } }
    public ParticleSystem.MinMaxCurve z { get => Z; set 
    {
        var velocityOverLifetime = m_particleSystem.velocityOverLifetime;
        if (!velocityOverLifetime.z.EqualsCurve(value)) {
                velocityOverLifetime.z = Z = value;
        }
    } }
    public ParticleSystemSimulationSpace space { get => m_particleSystem.velocityOverLifetime.space; set 
    {
        var velocityOverLifetime = m_particleSystem.velocityOverLifetime;
        if (velocityOverLifetime.space != value) {
                velocityOverLifetime.space = value;
        }
    } }
    /// <summary>
    /// Orbital velocities spin particles around the center, which orbitalOffsetX/Y/Z shift away
    /// from the emitter.
    /// </summary>
    public ParticleSystem.MinMaxCurve orbitalX { get => OrbitalX; set 
    {
        var velocityOverLifetime = m_particleSystem.velocityOverLifetime;
        if (!velocityOverLifetime.orbitalX.EqualsCurve(value)) {
                velocityOverLifetime.orbitalX = OrbitalX = value;
        }
    } }
    public ParticleSystem.MinMaxCurve orbitalY { get => OrbitalY; set 
    {
        var velocityOverLifetime = m_particleSystem.velocityOverLifetime;
        if (!velocityOverLifetime.orbitalY.EqualsCurve(value)) {
                velocityOverLifetime.orbitalY = OrbitalY = value;
        }
    } }
    public ParticleSystem.MinMaxCurve orbitalZ { get => OrbitalZ; set 
    {
        var velocityOverLifetime = m_particleSystem.velocityOverLifetime;
        if (!velocityOverLifetime.orbitalZ.EqualsCurve(value)) {
                velocityOverLifetime.orbitalZ = OrbitalZ = value;
        }
    } }
    public ParticleSystem.MinMaxCurve orbitalOffsetX { get => OrbitalOffsetX; set 
    {
        var velocityOverLifetime = m_particleSystem.velocityOverLifetime;
        if (!velocityOverLifetime.orbitalOffsetX.EqualsCurve(value)) {
                velocityOverLifetime.orbitalOffsetX = OrbitalOffsetX = value;
        }
    } }
    public ParticleSystem.MinMaxCurve orbitalOffsetY { get => OrbitalOffsetY; set 
    {
        var velocityOverLifetime = m_particleSystem.velocityOverLifetime;
        if (!velocityOverLifetime.orbitalOffsetY.EqualsCurve(value)) {
                velocityOverLifetime.orbitalOffsetY = OrbitalOffsetY = value;
        }
    } }
    public ParticleSystem.MinMaxCurve orbitalOffsetZ { get => OrbitalOffsetZ; set 
    {
        var velocityOverLifetime = m_particleSystem.velocityOverLifetime;
        if (!velocityOverLifetime.orbitalOffsetZ.EqualsCurve(value)) {
                velocityOverLifetime.orbitalOffsetZ = OrbitalOffsetZ = value;
        }
    } }
    /// <summary>
    /// Positive values push particles away from the center and negative values pull them toward it.
    /// </summary>
    public ParticleSystem.MinMaxCurve radial { get => Radial; set 
    {
        var velocityOverLifetime = m_particleSystem.velocityOverLifetime;
        if (!velocityOverLifetime.radial.EqualsCurve(value)) {
                velocityOverLifetime.radial = Radial = value;
        }
    } }
    /// <summary>
    /// Multiplies particle speed along its current direction; 0.5 halves it.
    /// </summary>
    public ParticleSystem.MinMaxCurve speedModifier { get => SpeedModifier; set 
    {
        var velocityOverLifetime = m_particleSystem.velocityOverLifetime;
        if (!velocityOverLifetime.speedModifier.EqualsCurve(value)) {
                velocityOverLifetime.speedModifier = SpeedModifier = value;
        }
    } }
    public bool limitVelocityOverLifetimeEnabled { get => m_particleSystem.limitVelocityOverLifetime.enabled; set 
    {
        var limitVelocityOverLifetime = m_particleSystem.limitVelocityOverLifetime;
        if (limitVelocityOverLifetime.enabled != value) {
                limitVelocityOverLifetime.enabled = value;
        }
    } }
    /// <summary>
    /// Despite the name, this is the limit-velocity module's space; the velocity-over-lifetime
    /// space is the space property above.
    /// </summary>
    public ParticleSystemSimulationSpace velocityOverLifeTimeSpace { get => m_particleSystem.limitVelocityOverLifetime.space; set 
    {
        var limitVelocityOverLifetime = m_particleSystem.limitVelocityOverLifetime;
        if (limitVelocityOverLifetime.space != value) {
                limitVelocityOverLifetime.space = value;
        }
    } }
    /// <summary>
    /// When true the limit module uses speedX, speedY and speedZ per axis; when false it uses the
    /// single speed curve.
    /// </summary>
    public bool separateAxes { get => m_particleSystem.limitVelocityOverLifetime.separateAxes; set 
    {
        var limitVelocityOverLifetime = m_particleSystem.limitVelocityOverLifetime;
        if (limitVelocityOverLifetime.separateAxes != value) {
                limitVelocityOverLifetime.separateAxes = value;
        }
    } }
    public ParticleSystem.MinMaxCurve speed { get => Speed; set 
    {
        var limitVelocityOverLifetime = m_particleSystem.limitVelocityOverLifetime;
        if (!limitVelocityOverLifetime.limit.EqualsCurve(value)) {
                limitVelocityOverLifetime.limit = Speed = value;
        }
    } }
    public ParticleSystem.MinMaxCurve speedX { get => SpeedX; set 
    {
        var limitVelocityOverLifetime = m_particleSystem.limitVelocityOverLifetime;
        if (!limitVelocityOverLifetime.limitX.EqualsCurve(value)) {
                limitVelocityOverLifetime.limitX = SpeedX = value;
        }
    } }
    public ParticleSystem.MinMaxCurve speedY { get => SpeedY; set 
    {
        var limitVelocityOverLifetime = m_particleSystem.limitVelocityOverLifetime;
        if (!limitVelocityOverLifetime.limitY.EqualsCurve(value)) {
                limitVelocityOverLifetime.limitY = SpeedY = value;
        }
    } }
    public ParticleSystem.MinMaxCurve speedZ { get => SpeedZ; set 
    {
        var limitVelocityOverLifetime = m_particleSystem.limitVelocityOverLifetime;
        if (!limitVelocityOverLifetime.limitZ.EqualsCurve(value)) {
                limitVelocityOverLifetime.limitZ = SpeedZ = value;
        }
    } }
    /// <summary>
    /// The comparison calls this property's own getter, which reads the module live, so it matches
    /// the pattern of the other setters.
    /// </summary>
    public float dampen { get => m_particleSystem.limitVelocityOverLifetime.dampen; set 
    {
        var limitVelocityOverLifetime = m_particleSystem.limitVelocityOverLifetime;
        if (dampen != value) {
                limitVelocityOverLifetime.dampen = value;
        }
    } }
    /// <summary>
    /// Slows particles continuously; multiplyBySize and multiplyByVelocity below make larger or
    /// faster particles slow more.
    /// </summary>
    public ParticleSystem.MinMaxCurve drag { get => Drag; set 
    {
        var limitVelocityOverLifetime = m_particleSystem.limitVelocityOverLifetime;
        if (!limitVelocityOverLifetime.drag.EqualsCurve(value)) {
                limitVelocityOverLifetime.drag = Drag = value;
        }
    } }
    public bool multiplyBySize { get => m_particleSystem.limitVelocityOverLifetime.multiplyDragByParticleSize; set 
    {
        var limitVelocityOverLifetime = m_particleSystem.limitVelocityOverLifetime;
        if (limitVelocityOverLifetime.multiplyDragByParticleSize != value) {
                limitVelocityOverLifetime.multiplyDragByParticleSize = value;
        }
    } }
    public bool multiplyByVelocity { get => m_particleSystem.limitVelocityOverLifetime.multiplyDragByParticleVelocity; set 
    {
        var limitVelocityOverLifetime = m_particleSystem.limitVelocityOverLifetime;
        if (limitVelocityOverLifetime.multiplyDragByParticleVelocity != value) {
                limitVelocityOverLifetime.multiplyDragByParticleVelocity = value;
        }
    } }
    public bool inheritVelocityEnabled { get => m_particleSystem.inheritVelocity.enabled; set 
    {
        var inheritVelocity = m_particleSystem.inheritVelocity;
        if (inheritVelocity.enabled != value) {
                inheritVelocity.enabled = value;
        }
    } }
    /// <summary>
    /// Chooses between applying the emitter's velocity once at birth and following it throughout
    /// each particle's life.
    /// </summary>
    public ParticleSystemInheritVelocityMode inheritVelocityMode { get => m_particleSystem.inheritVelocity.mode; set 
    {
        var inheritVelocity = m_particleSystem.inheritVelocity;
        if (inheritVelocity.mode != value) {
                inheritVelocity.mode = value;
        }
    } }
    /// <summary>
    /// The share of the emitter's velocity given to particles; 1 passes all of it on, 0.5 half.
    /// </summary>
    public ParticleSystem.MinMaxCurve multiplier { get => Multiplier; set 
    {
        var inheritVelocity = m_particleSystem.inheritVelocity;
        if (!inheritVelocity.curve.EqualsCurve(value)) {
                inheritVelocity.curve = Multiplier = value;
        }
    } }
    public bool lifetimeByEmitterSpeedEnabled { get => m_particleSystem.lifetimeByEmitterSpeed.enabled; set 
    {
        var lifetimeByEmitterSpeed = m_particleSystem.lifetimeByEmitterSpeed;
        if (lifetimeByEmitterSpeed.enabled != value) {
                lifetimeByEmitterSpeed.enabled = value;
        }
    } }
    public ParticleSystem.MinMaxCurve lifetimeByEmitterSpeedMultiplier { get => LifetimeByEmitterSpeedMultiplier; set 
    {
        var lifetimeByEmitterSpeed = m_particleSystem.lifetimeByEmitterSpeed;
        if (!lifetimeByEmitterSpeed.curve.EqualsCurve(value)) {
                lifetimeByEmitterSpeed.curve = LifetimeByEmitterSpeedMultiplier = value;
        }
    } }
    /// <summary>
    /// Emitter speeds mapped onto the multiplier curve's 0 to 1 time axis; with (0, 10), an emitter
    /// moving at 5 samples the curve at its midpoint.
    /// </summary>
    public Vector2 lifetimeByEmitterSpeedRange { get => m_particleSystem.lifetimeByEmitterSpeed.range; set 
    {
        var lifetimeByEmitterSpeed = m_particleSystem.lifetimeByEmitterSpeed;
        if (lifetimeByEmitterSpeed.range != value) {
                lifetimeByEmitterSpeed.range = value;
        }
    } }
    public bool forceOverLifetimeEnabled { get => m_particleSystem.forceOverLifetime.enabled; set 
    {
        var forceOverLifetime = m_particleSystem.forceOverLifetime;
        if (forceOverLifetime.enabled != value) {
                forceOverLifetime.enabled = value;
        }
    } }
    public ParticleSystem.MinMaxCurve forceOverLifetimeX { get => ForceOverLifetimeX; set 
    {
        var forceOverLifetime = m_particleSystem.forceOverLifetime;
        if (!forceOverLifetime.x.EqualsCurve(value)) {
                forceOverLifetime.x = ForceOverLifetimeX = value;
        }
    } }
    public ParticleSystem.MinMaxCurve forceOverLifetimeY { get => ForceOverLifetimeY; set 
    {
        var forceOverLifetime = m_particleSystem.forceOverLifetime;
        if (!forceOverLifetime.y.EqualsCurve(value)) {
                forceOverLifetime.y = ForceOverLifetimeY = value;
        }
    } }
    public ParticleSystem.MinMaxCurve forceOverLifetimeZ { get => ForceOverLifetimeZ; set 
    {
        var forceOverLifetime = m_particleSystem.forceOverLifetime;
        if (!forceOverLifetime.z.EqualsCurve(value)) {
                forceOverLifetime.z = ForceOverLifetimeZ = value;
        }
    } }
    /// <summary>
    /// Space in which the force curves above are applied.
    /// </summary>
    public ParticleSystemSimulationSpace forceOverLifetimeSpace { get => m_particleSystem.forceOverLifetime.space; set 
    {
        var forceOverLifetime = m_particleSystem.forceOverLifetime;
        if (forceOverLifetime.space != value) {
                forceOverLifetime.space = value;
        }
    } }
    /// <summary>
    /// When true, a new random force between the curve's two values is picked each frame instead of
    /// once per particle.
    /// </summary>
    public bool forceOverLifetimeRandomize { get => m_particleSystem.forceOverLifetime.randomized; set 
    {
        var forceOverLifetime = m_particleSystem.forceOverLifetime;
        if (forceOverLifetime.randomized != value) {
                forceOverLifetime.randomized = value;
        }
    } }

    public bool colorOverLifetimeEnabled { get => m_particleSystem.colorOverLifetime.enabled; set 
    {
        var colorOverLifetime = m_particleSystem.colorOverLifetime;
        if (colorOverLifetime.enabled != value) {
                colorOverLifetime.enabled = value;
        }
    } }
    /// <summary>
    /// The gradient is sampled over each particle's lifetime and multiplies the start color.
    /// </summary>
    public ParticleSystem.MinMaxGradient colorOverLifetimeColor { get => ColorOverLifetimeColor; set 
    {
        var colorOverLifetime = m_particleSystem.colorOverLifetime;
        if (!colorOverLifetime.color.EqualsGradient(value)) {
                colorOverLifetime.color = ColorOverLifetimeColor = value;
        }
    } }
    public bool colorBySpeedEnabled { get => m_particleSystem.colorBySpeed.enabled; set 
    {
        var colorBySpeed = m_particleSystem.colorBySpeed;
        if (colorBySpeed.enabled != value) {
                colorBySpeed.enabled = value;
        }
    } }
    public ParticleSystem.MinMaxGradient colorBySpeedColor { get => ColorBySpeedColor; set 
    {
        var colorBySpeed = m_particleSystem.colorBySpeed;
        if (!colorBySpeed.color.EqualsGradient(value)) {
                colorBySpeed.color = ColorBySpeedColor = value;
        }
    } }
    /// <summary>
    /// Besides the field, the setter replaces the renderer mesh with prop's mesh, or null for a
    /// null prop. When the renderer has no material, the first entry of prop.mats becomes its
    /// material; an existing material is kept.
    /// </summary>
    public Prop Prop { get => prop; set { prop = value; m_particleSystemRenderer.mesh = prop?.mesh;
            if (m_particleSystemRenderer.sharedMaterial == null && prop != null) {
                m_particleSystemRenderer.sharedMaterial = prop.mats[0];
            }
        }}

    /// <summary>
    /// Only the getter falls back to fetching the renderer. There is no cached field, so it reads
    /// the renderer every time.
    /// </summary>
    public ParticleSystemRenderSpace Alignment { get {
        if (m_particleSystemRenderer == null) {
            m_particleSystemRenderer = gameObject.GetOrAddComponent<ParticleSystemRenderer>();   
        }
        return m_particleSystemRenderer.alignment; }
        set 
    {
        if (m_particleSystemRenderer.alignment != value) {
                m_particleSystemRenderer.alignment = value;
        }
    } }
    /// <summary>
    /// Particle speeds mapped onto the color gradient; with (0, 10), a particle at speed 5 takes
    /// the gradient's middle color.
    /// </summary>
    public Vector2 colorBySpeedRange { get => m_particleSystem.colorBySpeed.range; set 
    {
        var colorBySpeed = m_particleSystem.colorBySpeed;
        if (colorBySpeed.range != value) {
                colorBySpeed.range = value;
        }
    } }
    public bool sizeOverLifetimeEnabled { get => m_particleSystem.sizeOverLifetime.enabled; set 
    {
        var sizeOverLifetime = m_particleSystem.sizeOverLifetime;
        if (sizeOverLifetime.enabled != value) {
                sizeOverLifetime.enabled = value;
        }
    } }
    /// <summary>
    /// When true the three per-axis size curves apply separately; when false the X curve scales
    /// every axis.
    /// </summary>
    public bool sizeOverLifetimeSeparateAxes { get => m_particleSystem.sizeOverLifetime.separateAxes; set 
    {
        var sizeOverLifetime = m_particleSystem.sizeOverLifetime;
        if (sizeOverLifetime.separateAxes != value) {
                sizeOverLifetime.separateAxes = value;
        }
    } }
    /// <summary>
    /// Alias that forwards to sizeOverLifetimeX, so edits made without separate axes land on the X
    /// curve and its cached copy.
    /// </summary>
    public ParticleSystem.MinMaxCurve sizeOverLifetimeSize { get => sizeOverLifetimeX; set => sizeOverLifetimeX = value; }
    public ParticleSystem.MinMaxCurve sizeOverLifetimeX { get => SizeOverLifetimeX; set 
    {
        var sizeOverLifetime = m_particleSystem.sizeOverLifetime;
        if (!sizeOverLifetime.x.EqualsCurve(value)) {
                sizeOverLifetime.x = SizeOverLifetimeX = value;
        }
    } }
    public ParticleSystem.MinMaxCurve sizeOverLifetimeY { get => SizeOverLifetimeY; set 
    {
        var sizeOverLifetime = m_particleSystem.sizeOverLifetime;
        if (!sizeOverLifetime.y.EqualsCurve(value)) {
                sizeOverLifetime.y = SizeOverLifetimeY = value;
        }
    } }
    public ParticleSystem.MinMaxCurve sizeOverLifetimeZ { get => SizeOverLifetimeZ; set 
    {
        var sizeOverLifetime = m_particleSystem.sizeOverLifetime;
        if (!sizeOverLifetime.z.EqualsCurve(value)) {
                sizeOverLifetime.z = SizeOverLifetimeZ = value;
        }
    } }
    public bool sizeBySpeedEnabled { get => m_particleSystem.sizeBySpeed.enabled; set 
    {
        var sizeBySpeed = m_particleSystem.sizeBySpeed;
        if (sizeBySpeed.enabled != value) {
                sizeBySpeed.enabled = value;
        }
    } }
    public bool sizeBySpeedSeparateAxes { get => m_particleSystem.sizeBySpeed.separateAxes; set 
    {
        var sizeBySpeed = m_particleSystem.sizeBySpeed;
        if (sizeBySpeed.separateAxes != value) {
                sizeBySpeed.separateAxes = value;
        }
    } }
    /// <summary>
    /// Same alias arrangement as sizeOverLifetimeSize, for the size-by-speed module.
    /// </summary>
    public ParticleSystem.MinMaxCurve sizeBySpeedSize { get => sizeBySpeedSizeX; set => sizeBySpeedSizeX = value; }
    public ParticleSystem.MinMaxCurve sizeBySpeedSizeX { get => SizeBySpeedSizeX; set 
    {
        var sizeBySpeed = m_particleSystem.sizeBySpeed;
        if (!sizeBySpeed.x.EqualsCurve(value)) {
                sizeBySpeed.x = SizeBySpeedSizeX = value;
        }
    } }
    public ParticleSystem.MinMaxCurve sizeBySpeedSizeY { get => SizeBySpeedSizeY; set 
    {
        var sizeBySpeed = m_particleSystem.sizeBySpeed;
        if (!sizeBySpeed.y.EqualsCurve(value)) {
                sizeBySpeed.y = SizeBySpeedSizeY = value;
        }
    } }
    public ParticleSystem.MinMaxCurve sizeBySpeedSizeZ { get => SizeBySpeedSizeZ; set 
    {
        var sizeBySpeed = m_particleSystem.sizeBySpeed;
        if (!sizeBySpeed.z.EqualsCurve(value)) {
                sizeBySpeed.z = SizeBySpeedSizeZ = value;
        }
    } }
    /// <summary>
    /// Speeds mapped onto the size curves' 0 to 1 time axis, in the same way as colorBySpeedRange.
    /// </summary>
    public Vector2 sizeBySpeedRange { get => m_particleSystem.sizeBySpeed.range; set 
    {
        var sizeBySpeed = m_particleSystem.sizeBySpeed;
        if (sizeBySpeed.range != value) {
                sizeBySpeed.range = value;
        }
    } }
    public bool rotationOverLifetimeEnabled { get => m_particleSystem.rotationOverLifetime.enabled; set 
    {
        var rotationOverLifetime = m_particleSystem.rotationOverLifetime;
        if (rotationOverLifetime.enabled != value) {
                rotationOverLifetime.enabled = value;
        }
    } }
    public bool rotationOverLifetimeSeparateAxes { get => m_particleSystem.rotationOverLifetime.separateAxes; set 
    {
        var rotationOverLifetime = m_particleSystem.rotationOverLifetime;
        if (rotationOverLifetime.separateAxes != value) {
                rotationOverLifetime.separateAxes = value;
        }
    } }
    /// <summary>
    /// Rotation rates in radians per second; about 3.142 turns a particle half a revolution each
    /// second.
    /// </summary>
    public ParticleSystem.MinMaxCurve rotationOverLifetimeX { get => RotationOverLifetimeX; set 
    {
        var rotationOverLifetime = m_particleSystem.rotationOverLifetime;
        if (!rotationOverLifetime.x.EqualsCurve(value)) {
                rotationOverLifetime.x = RotationOverLifetimeX = value;
        }
    } }
    public ParticleSystem.MinMaxCurve rotationOverLifetimeY { get => RotationOverLifetimeY; set 
    {
        var rotationOverLifetime = m_particleSystem.rotationOverLifetime;
        if (!rotationOverLifetime.y.EqualsCurve(value)) {
                rotationOverLifetime.y = RotationOverLifetimeY = value;
        }
    } }
    public ParticleSystem.MinMaxCurve rotationOverLifetimeZ { get => RotationOverLifetimeZ; set 
    {
        var rotationOverLifetime = m_particleSystem.rotationOverLifetime;
        if (!rotationOverLifetime.z.EqualsCurve(value)) {
                rotationOverLifetime.z = RotationOverLifetimeZ = value;
        }
    } }
    public bool rotationBySpeedEnabled { get => m_particleSystem.rotationBySpeed.enabled; set 
    {
        var rotationBySpeed = m_particleSystem.rotationBySpeed;
        if (rotationBySpeed.enabled != value) {
                rotationBySpeed.enabled = value;
        }
    } }
    public bool rotationBySpeedSeparateAxes { get => m_particleSystem.rotationBySpeed.separateAxes; set 
    {
        var rotationBySpeed = m_particleSystem.rotationBySpeed;
        if (rotationBySpeed.separateAxes != value) {
                rotationBySpeed.separateAxes = value;
        }
    } }
    public ParticleSystem.MinMaxCurve rotationBySpeedX { get => RotationBySpeedX; set 
    {
        var rotationBySpeed = m_particleSystem.rotationBySpeed;
        if (!rotationBySpeed.x.EqualsCurve(value)) {
                rotationBySpeed.x = RotationBySpeedX = value;
        }
    } }
    public ParticleSystem.MinMaxCurve rotationBySpeedY { get => RotationBySpeedY; set 
    {
        var rotationBySpeed = m_particleSystem.rotationBySpeed;
        if (!rotationBySpeed.y.EqualsCurve(value)) {
                rotationBySpeed.y = RotationBySpeedY = value;
        }
    } }
    public ParticleSystem.MinMaxCurve rotationBySpeedZ { get => RotationBySpeedZ; set 
    {
        var rotationBySpeed = m_particleSystem.rotationBySpeed;
        if (!rotationBySpeed.z.EqualsCurve(value)) {
                rotationBySpeed.z = RotationBySpeedZ = value;
        }
    } }
    /// <summary>
    /// Speeds mapped onto the rotation-by-speed curves' 0 to 1 time axis.
    /// </summary>
    public Vector2 rotationBySpeedRange { get => m_particleSystem.rotationBySpeed.range; set 
    {
        var rotationBySpeed = m_particleSystem.rotationBySpeed;
        if (rotationBySpeed.range != value) {
                rotationBySpeed.range = value;
        }
    } }
    public bool externalForcesEnabled { get => m_particleSystem.externalForces.enabled; set 
    {
        var externalForces = m_particleSystem.externalForces;
        if (externalForces.enabled != value) {
                externalForces.enabled = value;
        }
    } }
    /// <summary>
    /// Scales the forces that external force fields apply to the particles.
    /// </summary>
    public ParticleSystem.MinMaxCurve externalForcesMultiplier { get => ExternalForcesMultiplier; set 
    {
        var externalForces = m_particleSystem.externalForces;
        if (!externalForces.multiplierCurve.EqualsCurve(value)) {
                externalForces.multiplierCurve = ExternalForcesMultiplier = value;
        }
    } }
    public ParticleSystemGameObjectFilter externalForcesInfluenceFilter { get => m_particleSystem.externalForces.influenceFilter; set 
    {
        var externalForces = m_particleSystem.externalForces;
        if (externalForces.influenceFilter != value) {
                externalForces.influenceFilter = value;
        }
    } }
    /// <summary>
    /// When the influence filter selects a layer mask, only force fields on layers in this mask
    /// affect the particles.
    /// </summary>
    public LayerMask externalForcesLayerMask { get => m_particleSystem.externalForces.influenceMask; set 
    {
        var externalForces = m_particleSystem.externalForces;
        if (externalForces.influenceMask != value) {
                externalForces.influenceMask = value;
        }
    } }
    public bool noiseEnabled { get => m_particleSystem.noise.enabled; set 
    {
        var noise = m_particleSystem.noise;
        if (noise.enabled != value) {
                noise.enabled = value;
        }
    } }
    /// <summary>
    /// When true the three strength and remap curves apply per axis; when false the X ones are used
    /// for every axis.
    /// </summary>
    public bool noiseSeparateAxes { get => m_particleSystem.noise.separateAxes; set 
    {
        var noise = m_particleSystem.noise;
        if (noise.separateAxes != value) {
                noise.separateAxes = value;
        }
    } }
    /// <summary>
    /// Alias forwarding to noiseStrengthX, so single-axis edits share NoiseStrengthX.
    /// </summary>
    public ParticleSystem.MinMaxCurve noiseStrength { get => noiseStrengthX; set => noiseStrengthX = value; }
    public ParticleSystem.MinMaxCurve noiseStrengthX { get => NoiseStrengthX; set 
    {
        var noise = m_particleSystem.noise;
        if (!noise.strengthX.EqualsCurve(value)) {
                noise.strengthX = NoiseStrengthX = value;
        }
    } }
    public ParticleSystem.MinMaxCurve noiseStrengthY { get => NoiseStrengthY; set 
    {
        var noise = m_particleSystem.noise;
        if (!noise.strengthY.EqualsCurve(value)) {
                noise.strengthY = NoiseStrengthY = value;
        }
    } }
    public ParticleSystem.MinMaxCurve noiseStrengthZ { get => NoiseStrengthZ; set 
    {
        var noise = m_particleSystem.noise;
        if (!noise.strengthZ.EqualsCurve(value)) {
                noise.strengthZ = NoiseStrengthZ = value;
        }
    } }
    /// <summary>
    /// Lower values give smoother, slower-changing noise; higher values give busier, more detailed
    /// movement.
    /// </summary>
    public float noiseFrequency { get => m_particleSystem.noise.frequency; set 
    {
        var noise = m_particleSystem.noise;
        if (noise.frequency != value) {
                noise.frequency = value;
        }
    } }
    public ParticleSystem.MinMaxCurve noiseScrollSpeed { get => NoiseScrollSpeed; set 
    {
        var noise = m_particleSystem.noise;
        if (!noise.scrollSpeed.EqualsCurve(value)) {
                noise.scrollSpeed = NoiseScrollSpeed = value;
        }
    } }
    /// <summary>
    /// When true, strength is reduced in proportion as frequency rises, keeping movement similar at
    /// higher frequencies.
    /// </summary>
    public bool noiseDamping { get => m_particleSystem.noise.damping; set 
    {
        var noise = m_particleSystem.noise;
        if (noise.damping != value) {
                noise.damping = value;
        }
    } }
    /// <summary>
    /// Each extra octave adds a noise layer at octaveScale times the frequency and octaveMultiplier
    /// times the strength of the layer before. With 2 octaves, multiplier 0.5 and scale 2, the
    /// second layer has double the frequency and half the strength.
    /// </summary>
    public int noiseOctaves { get => m_particleSystem.noise.octaveCount; set 
    {
        var noise = m_particleSystem.noise;
        if (noise.octaveCount != value) {
                noise.octaveCount = value;
        }
    } }
    public float noiseOctaveMultiplier { get => m_particleSystem.noise.octaveMultiplier; set 
    {
        var noise = m_particleSystem.noise;
        if (noise.octaveMultiplier != value) {
                noise.octaveMultiplier = value;
        }
    } }
    public float noiseOctaveScale { get => m_particleSystem.noise.octaveScale; set 
    {
        var noise = m_particleSystem.noise;
        if (noise.octaveScale != value) {
                noise.octaveScale = value;
        }
    } }
    public ParticleSystemNoiseQuality noiseQuality { get => m_particleSystem.noise.quality; set 
    {
        var noise = m_particleSystem.noise;
        if (noise.quality != value) {
                noise.quality = value;
        }
    } }
    /// <summary>
    /// When false the remap curves are kept but not applied.
    /// </summary>
    public bool noiseRemapEnabled { get => m_particleSystem.noise.remapEnabled; set 
    {
        var noise = m_particleSystem.noise;
        if (noise.remapEnabled != value) {
                noise.remapEnabled = value;
        }
    } }
    /// <summary>
    /// Alias forwarding to noiseRemapCurveX, in the same way as noiseStrength.
    /// </summary>
    public ParticleSystem.MinMaxCurve noiseRemapCurve { get => noiseRemapCurveX; set => noiseRemapCurveX = value; }
    public ParticleSystem.MinMaxCurve noiseRemapCurveX { get => NoiseRemapCurveX; set 
    {
        var noise = m_particleSystem.noise;
        if (!noise.remapX.EqualsCurve(value)) {
                noise.remapX = NoiseRemapCurveX = value;
        }
    } }
    public ParticleSystem.MinMaxCurve noiseRemapCurveY { get => NoiseRemapCurveY; set 
    {
        var noise = m_particleSystem.noise;
        if (!noise.remapY.EqualsCurve(value)) {
                noise.remapY = NoiseRemapCurveY = value;
        }
    } }
    public ParticleSystem.MinMaxCurve noiseRemapCurveZ { get => NoiseRemapCurveZ; set 
    {
        var noise = m_particleSystem.noise;
        if (!noise.remapZ.EqualsCurve(value)) {
                noise.remapZ = NoiseRemapCurveZ = value;
        }
    } }
    /// <summary>
    /// These three set how strongly the noise moves, rotates and resizes particles.
    /// </summary>
    public ParticleSystem.MinMaxCurve noisePositionAmount { get => NoisePositionAmount; set 
    {
        var noise = m_particleSystem.noise;
        if (!noise.positionAmount.EqualsCurve(value)) {
                noise.positionAmount = NoisePositionAmount = value;
        }
    } }
    public ParticleSystem.MinMaxCurve noiseRotationAmount { get => NoiseRotationAmount; set 
    {
        var noise = m_particleSystem.noise;
        if (!noise.rotationAmount.EqualsCurve(value)) {
                noise.rotationAmount = NoiseRotationAmount = value;
        }
    } }
    public ParticleSystem.MinMaxCurve noiseSizeAmount { get => NoiseSizeAmount; set 
    {
        var noise = m_particleSystem.noise;
        if (!noise.sizeAmount.EqualsCurve(value)) {
                noise.sizeAmount = NoiseSizeAmount = value;
        }
    } }

    /// <summary>
    /// The texture sheet properties keep the same compare-then-write pattern on one line each, with
    /// a local copy of the module accessor.
    /// </summary>
    public bool textureSheetAnimationEnabled { get => m_particleSystem.textureSheetAnimation.enabled; set {var textureSheetAnimation = m_particleSystem.textureSheetAnimation; if (textureSheetAnimation.enabled != value) { textureSheetAnimation.enabled = value; } } }
    public ParticleSystemAnimationMode animationMode { get => m_particleSystem.textureSheetAnimation.mode; set {var textureSheetAnimation = m_particleSystem.textureSheetAnimation; if (textureSheetAnimation.mode != value) { textureSheetAnimation.mode = value; } } }
    /// <summary>
    /// Grid dimensions of the texture sheet; 4 by 2 gives 8 frames.
    /// </summary>
    public int numTilesX { get => m_particleSystem.textureSheetAnimation.numTilesX; set {var textureSheetAnimation = m_particleSystem.textureSheetAnimation; if (textureSheetAnimation.numTilesX != value) { textureSheetAnimation.numTilesX = value; } } }
    public int numTilesY { get => m_particleSystem.textureSheetAnimation.numTilesY; set {var textureSheetAnimation = m_particleSystem.textureSheetAnimation; if (textureSheetAnimation.numTilesY != value) { textureSheetAnimation.numTilesY = value; } } }
    public ParticleSystemAnimationType sheetAnimation { get => m_particleSystem.textureSheetAnimation.animation; set {var textureSheetAnimation = m_particleSystem.textureSheetAnimation; if (textureSheetAnimation.animation != value) { textureSheetAnimation.animation = value; } } }
    public ParticleSystemAnimationTimeMode timeMode { get => m_particleSystem.textureSheetAnimation.timeMode; set {var textureSheetAnimation = m_particleSystem.textureSheetAnimation; if (textureSheetAnimation.timeMode != value) { textureSheetAnimation.timeMode = value; } } }
    /// <summary>
    /// Like the other curves, frameOverTime and startFrame return cached copies and write the
    /// module only on a difference.
    /// </summary>
    public ParticleSystem.MinMaxCurve frameOverTime { get => FrameOverTime; set {var textureSheetAnimation = m_particleSystem.textureSheetAnimation; if (!textureSheetAnimation.frameOverTime.EqualsCurve(value)) { textureSheetAnimation.frameOverTime = FrameOverTime = value; } } }
    public ParticleSystem.MinMaxCurve startFrame { get => StartFrame; set {var textureSheetAnimation = m_particleSystem.textureSheetAnimation; if (!textureSheetAnimation.startFrame.EqualsCurve(value)) { textureSheetAnimation.startFrame = StartFrame = value; } } }
    public int cycleCount { get => m_particleSystem.textureSheetAnimation.cycleCount; set {var textureSheetAnimation = m_particleSystem.textureSheetAnimation; if (textureSheetAnimation.cycleCount != value) { textureSheetAnimation.cycleCount = value; } } }
    public UVChannelFlags uvChannelMask { get => m_particleSystem.textureSheetAnimation.uvChannelMask; set {var textureSheetAnimation = m_particleSystem.textureSheetAnimation; if (textureSheetAnimation.uvChannelMask != value) { textureSheetAnimation.uvChannelMask = value; } } }
    public ParticleSystemAnimationRowMode rowMode { get => m_particleSystem.textureSheetAnimation.rowMode; set {var textureSheetAnimation = m_particleSystem.textureSheetAnimation; if (textureSheetAnimation.rowMode != value) { textureSheetAnimation.rowMode = value; } } }
    /// <summary>
    /// The sheet row used when rowMode selects a custom row.
    /// </summary>
    public int rowIndex { get => m_particleSystem.textureSheetAnimation.rowIndex; set {var textureSheetAnimation = m_particleSystem.textureSheetAnimation; if (textureSheetAnimation.rowIndex != value) { textureSheetAnimation.rowIndex = value; } } }
    /// <summary>
    /// Particle speeds that map onto the frame range when timeMode is speed-based.
    /// </summary>
    public Vector2 speedRange { get => m_particleSystem.textureSheetAnimation.speedRange; set {var textureSheetAnimation = m_particleSystem.textureSheetAnimation; if (textureSheetAnimation.speedRange != value) { textureSheetAnimation.speedRange = value; } } }
    /// <summary>
    /// Frames per second used when timeMode is fps-based.
    /// </summary>
    public float fps { get => m_particleSystem.textureSheetAnimation.fps; set {var textureSheetAnimation = m_particleSystem.textureSheetAnimation; if (textureSheetAnimation.fps != value) { textureSheetAnimation.fps = value; } } }
    /// <summary>
    /// From here on, renderer getters fetch the renderer again when the cached reference is null,
    /// so they work before SetupComponents has run. The setters use the reference directly.
    /// </summary>
    public bool rendererEnabled { get {
            if (m_particleSystemRenderer == null) {
            m_particleSystemRenderer = gameObject.GetOrAddComponent<ParticleSystemRenderer>();   
        }
        return m_particleSystemRenderer.enabled; } set {
            if (m_particleSystemRenderer.enabled != value) { m_particleSystemRenderer.enabled = value; }
        } }
    /// <summary>
    /// After switching to mesh mode, a renderer with no material takes the first entry of
    /// prop.mats, if a prop is set. The condition reads renderMode through this getter, which
    /// already holds the new value.
    /// </summary>
    public ParticleSystemRenderMode renderMode { get {
            if (m_particleSystemRenderer == null) {
            m_particleSystemRenderer = gameObject.GetOrAddComponent<ParticleSystemRenderer>();   
        }
        return m_particleSystemRenderer.renderMode; } set {
            if (m_particleSystemRenderer.renderMode != value) { 
                m_particleSystemRenderer.renderMode = value; 
                if (renderMode == ParticleSystemRenderMode.Mesh && m_particleSystemRenderer.sharedMaterial == null && prop != null) {
                    m_particleSystemRenderer.sharedMaterial = prop.mats[0];
                }
            }
        } }
    /// <summary>
    /// cameraVelocityScale, velocityScale and lengthScale shape stretched particles and apply when
    /// renderMode is stretch.
    /// </summary>
    public float cameraVelocityScale { get {
            if (m_particleSystemRenderer == null) {
            m_particleSystemRenderer = gameObject.GetOrAddComponent<ParticleSystemRenderer>();   
        }
        return m_particleSystemRenderer.cameraVelocityScale; } set {
            if (m_particleSystemRenderer.cameraVelocityScale != value) { m_particleSystemRenderer.cameraVelocityScale = value; } } }
    public float velocityScale { get {
            if (m_particleSystemRenderer == null) {
            m_particleSystemRenderer = gameObject.GetOrAddComponent<ParticleSystemRenderer>();   
        }
        return m_particleSystemRenderer.velocityScale; } set {
            if (m_particleSystemRenderer.velocityScale != value) { m_particleSystemRenderer.velocityScale = value; } } }
    public float lengthScale { get {
            if (m_particleSystemRenderer == null) {
            m_particleSystemRenderer = gameObject.GetOrAddComponent<ParticleSystemRenderer>();   
        }
        return m_particleSystemRenderer.lengthScale; } set {
            if (m_particleSystemRenderer.lengthScale != value) { m_particleSystemRenderer.lengthScale = value; } } }
    public bool freeformStretching { get {
            if (m_particleSystemRenderer == null) {
            m_particleSystemRenderer = gameObject.GetOrAddComponent<ParticleSystemRenderer>();   
        }
        return m_particleSystemRenderer.freeformStretching; } set {
            if (m_particleSystemRenderer.freeformStretching != value) { m_particleSystemRenderer.freeformStretching = value; } } }
    public bool rotateWithStretchDirection { get {
            if (m_particleSystemRenderer == null) {
            m_particleSystemRenderer = gameObject.GetOrAddComponent<ParticleSystemRenderer>();   
        }
        return m_particleSystemRenderer.rotateWithStretchDirection; } set {
            if (m_particleSystemRenderer.rotateWithStretchDirection != value) { m_particleSystemRenderer.rotateWithStretchDirection = value; } } }
    public float normalDirection { get {
            if (m_particleSystemRenderer == null) {
            m_particleSystemRenderer = gameObject.GetOrAddComponent<ParticleSystemRenderer>();   
        }
        return m_particleSystemRenderer.normalDirection; } set {
            if (m_particleSystemRenderer.normalDirection != value) { m_particleSystemRenderer.normalDirection = value; } } }
    /// <summary>
    /// The setter writes value first. When the result is no material, and the renderer is in mesh
    /// mode with a prop set, a substitute material derived from the prop is used instead. A
    /// non-null value is kept as given.
    /// </summary>
    public Material material { get {
            if (m_particleSystemRenderer == null) {
            m_particleSystemRenderer = gameObject.GetOrAddComponent<ParticleSystemRenderer>();   
            }
            return m_particleSystemRenderer.sharedMaterial;
        } set {
            if (m_particleSystemRenderer.sharedMaterial != value) {
                m_particleSystemRenderer.sharedMaterial = value;
                if (m_particleSystemRenderer.renderMode == ParticleSystemRenderMode.Mesh && m_particleSystemRenderer.sharedMaterial == null && prop != null) {
                    Material mat;
                    // The cache is a static member of ModProp and is keyed by the prop's first
                    // material, so every instance reuses one copy per source material. On a miss,
                    // the copy gets DecalShader when ModProp.IsStandard accepts its shader name,
                    // and is then stored for later lookups.
                    if (!ModProp.m_globalMatCache.TryGetValue(prop.mats[0], out mat)) {
                        mat = new Material(prop.mats[0]);
                        if (ModProp.IsStandard(mat.shader.name))
                        {
                            mat.shader = GameManager.DecalShader;
                        }
                        ModProp.m_globalMatCache.Add(prop.mats[0], mat);
                    }
                    m_particleSystemRenderer.sharedMaterial = mat;
                }
            }
        } }
    public ParticleSystemSortMode sortMode { get {
            if (m_particleSystemRenderer == null) {
            m_particleSystemRenderer = gameObject.GetOrAddComponent<ParticleSystemRenderer>();   
        }
        return m_particleSystemRenderer.sortMode; } set {
            if (m_particleSystemRenderer.sortMode != value) { m_particleSystemRenderer.sortMode = value; } } }
    public float sortingFudge { get {
            if (m_particleSystemRenderer == null) {
            m_particleSystemRenderer = gameObject.GetOrAddComponent<ParticleSystemRenderer>();   
        }
        return m_particleSystemRenderer.sortingFudge; } set {
            if (m_particleSystemRenderer.sortingFudge != value) { m_particleSystemRenderer.sortingFudge = value; } } }
    /// <summary>
    /// minParticleSize and maxParticleSize are fractions of the viewport; 0.5 caps a particle at
    /// half the screen.
    /// </summary>
    public float minParticleSize { get {
            if (m_particleSystemRenderer == null) {
            m_particleSystemRenderer = gameObject.GetOrAddComponent<ParticleSystemRenderer>();   
        }
        return m_particleSystemRenderer.minParticleSize; } set {
            if (m_particleSystemRenderer.minParticleSize != value) { m_particleSystemRenderer.minParticleSize = value; } } }
    public float maxParticleSize { get {
            if (m_particleSystemRenderer == null) {
            m_particleSystemRenderer = gameObject.GetOrAddComponent<ParticleSystemRenderer>();   
        }
        return m_particleSystemRenderer.maxParticleSize; } set {
            if (m_particleSystemRenderer.maxParticleSize != value) { m_particleSystemRenderer.maxParticleSize = value; } } }
    /// <summary>
    /// Per-axis proportion, from 0 to 1, of particles drawn mirrored on that axis.
    /// </summary>
    public Vector3 flip { get {
            if (m_particleSystemRenderer == null) {
            m_particleSystemRenderer = gameObject.GetOrAddComponent<ParticleSystemRenderer>();   
        }
        return m_particleSystemRenderer.flip; } set {
            if (m_particleSystemRenderer.flip != value) { m_particleSystemRenderer.flip = value; } } }
    public bool allowRoll { get {
            if (m_particleSystemRenderer == null) {
            m_particleSystemRenderer = gameObject.GetOrAddComponent<ParticleSystemRenderer>();   
        }
        return m_particleSystemRenderer.allowRoll; } set {
            if (m_particleSystemRenderer.allowRoll != value) { m_particleSystemRenderer.allowRoll = value; } } }
    /// <summary>
    /// Offset of each particle's pivot, in units of the particle's size.
    /// </summary>
    public Vector3 pivot { get {
            if (m_particleSystemRenderer == null) {
            m_particleSystemRenderer = gameObject.GetOrAddComponent<ParticleSystemRenderer>();   
        }
        return m_particleSystemRenderer.pivot; } set {
            if (m_particleSystemRenderer.pivot != value) { m_particleSystemRenderer.pivot = value; } } }
    public SpriteMaskInteraction maskInteraction { get {
            if (m_particleSystemRenderer == null) {
            m_particleSystemRenderer = gameObject.GetOrAddComponent<ParticleSystemRenderer>();   
        }
        return m_particleSystemRenderer.maskInteraction; } set {
            if (m_particleSystemRenderer.maskInteraction != value) { m_particleSystemRenderer.maskInteraction = value; } } }
    /// <summary>
    /// The remaining properties forward renderer shadow, sorting and motion-vector settings with
    /// the same lazy fetch in the getter.
    /// </summary>
    public ShadowCastingMode shadowCastingMode { get {
            if (m_particleSystemRenderer == null) {
            m_particleSystemRenderer = gameObject.GetOrAddComponent<ParticleSystemRenderer>();   
        }
        return m_particleSystemRenderer.shadowCastingMode; } set {
            if (m_particleSystemRenderer.shadowCastingMode != value) { m_particleSystemRenderer.shadowCastingMode = value; } } }
    public float shadowBias { get {
            if (m_particleSystemRenderer == null) {
            m_particleSystemRenderer = gameObject.GetOrAddComponent<ParticleSystemRenderer>();   
        }
        return m_particleSystemRenderer.shadowBias; } set {
            if (m_particleSystemRenderer.shadowBias != value) { m_particleSystemRenderer.shadowBias = value; } } }
    public MotionVectorGenerationMode motionVectorGenerationMode { get {
            if (m_particleSystemRenderer == null) {
            m_particleSystemRenderer = gameObject.GetOrAddComponent<ParticleSystemRenderer>();   
        }
        return m_particleSystemRenderer.motionVectorGenerationMode; } set {
            if (m_particleSystemRenderer.motionVectorGenerationMode != value) { m_particleSystemRenderer.motionVectorGenerationMode = value; } } }
}
