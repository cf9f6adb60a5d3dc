/*
 * Declares the program's enumerations, including state-machine states, settings options, result
 * codes, board identifiers and editor icons. Every value is written out explicitly, so some types
 * have gaps or start above zero. This affects default values and casts from int. Types marked
 * [Flags] combine by bitwise OR. The members named COUNT or Count, and DIFFICULTYCOUNT, each equal
 * the number of members declared before them, so they can serve as lengths or exclusive upper
 * bounds.
 */
using System;

/// <summary>
/// Visuals through Utility are distinct powers of two, but the type has no [Flags] attribute. A
/// combined value such as BoardLogic | Movement (4 | 8 = 12) therefore formats as the number 12
/// rather than as member names.
/// </summary>
public enum ActionCategory {
    Other = 0,
    Visuals = 1,
    MinigameLogic = 2,
    BoardLogic = 4,
    Movement = 8,
    Utility = 16,
}

/// <summary>
/// Only bit value 2 is named, and 1 has no name. Test BoardSpaceOnly with a bitwise AND or HasFlag
/// rather than equality, so that other set bits do not hide it.
/// </summary>
[Flags]
public enum AdditionalActionUsageFlags {
    None = 0,
    BoardSpaceOnly = 2,
}

public enum AnimationEventType {
    FootStep = 0,
    Land = 1,
    JumpPeek = 2,
    ThrowRelease = 3,
    PunchImpact = 4,
    DeathFinish = 5,
    WarlockKnockbackFinish = 6,
    WarlockAttackFinish = 7,
    BarnBrawlPickup = 8,
    BarnBrawlShotgunShot = 9,
    SwordHit = 10,
    SlashEnd = 11,
    StaffRaise = 12,
    StaffHit = 13,
}

public enum AntiAliasingType {
    Disabled = 0,
    FXAA = 1,
    SMAA = 2,
    TAA = 3,
}

[Flags]
public enum AssetLocation {
    None = 0,
    Internal = 1,
    External = 2,
    Runtime = 4,
    Guid = 8,
    AllPrefabGuid = 16,
    /// <summary>
    /// All is 1 + 2 + 4 + 8 + 16 = 31, every named location bit. A new location bit is included in
    /// All only if it is also added here.
    /// </summary>
    All = Internal | External | Runtime | Guid | AllPrefabGuid,
}

public enum AssetType {
    Prop = 0,
    Material = 1,
    AudioClip = 2,
    Texture = 3,
    Mesh = 4,
    Transform = 5,
    GameObject = 6,
}

public enum AudioSourceType {
    Music = 0,
    SFX = 1,
}

public enum BakeTargetType {
    CombineColor = 0,
    RawTexture = 1,
}

public enum BezierControlPointMode {
    Free = 0,
    Aligned = 1,
    Mirrored = 2,
}

public enum BloomQuality {
    Disabled = 0,
    Enabled = 1,
}

/// <summary>
/// RagdollBlood is 3, the same number as Ragdoll | Blood (1 | 2), even though the type is not
/// marked [Flags].
/// </summary>
public enum BoardDamageType {
    None = 0,
    Blood = 1,
    Ragdoll = 2,
    RagdollBlood = 3,
}

public enum BoardDiceType {
    Movement = 0,
    TurnOrder = 1,
}

public enum BoardInputType {
    RollTurnOrder = 0,
    PlayerTurn = 1,
    PlayerTurnUsedItem = 2,
    PlayerTurnDisabledItem = 3,
    MapView = 4,
    Inventory = 5,
    Intersection = 6,
    ItemEquipped = 7,
    Custom = 8,
}

/// <summary>
/// Numbering starts at 1, so default(BoardModifierID), which is 0, matches no named modifier.
/// </summary>
public enum BoardModifierID {
    MirrorMapHorizontal = 1,
    MirrorMapVertical = 2,
    DoubleTime = 3,
    UnlimitedItems = 4,
    OneHitKill = 5,
    BigHead = 6,
    BloodBath = 7,
    FakeChests = 8,
    Pinata = 9,
    RandomChestCost = 10,
}

/// <summary>
/// Both is 0, so an unset direction field defaults to Both.
/// </summary>
public enum BoardNodeConnectionDirection {
    Both = 0,
    Forward = 1,
    Back = 2,
}

public enum BoardNodeEventType {
    None = 0,
    Simple = 1,
    Custom = 2,
    NodeType = 3,
}

public enum BoardNodeTransition {
    Walking = 0,
    Jumping = 1,
    Cannon = 2,
    Teleport = 3,
    RandomTeleport = 4,
}

/// <summary>
/// Values 2 and 4 are skipped. Casting either of those ints gives an unnamed value, for which
/// Enum.IsDefined returns false.
/// </summary>
public enum BoardNodeType {
    Pathing = 0,
    Start = 1,
    Heal = 3,
    Gold = 5,
    Hazard = 6,
    Item = 7,
    MapEvent = 8,
    Recruit = 9,
    Trophy = 10,
    Graveyard = 11,
    Weapon = 12,
    Custom = 13,
}

public enum BoardPlayerState {
    Idle = 0,
    GetTurnInput = 1,
    Moving = 2,
    WaitingIntersection = 3,
    MoveOffset = 4,
    MoveArc = 5,
    ViewingMap = 6,
    ItemEquipped = 7,
    ItemUsing = 8,
    MakingInteractionChoice = 9,
    Interacting = 10,
    CompletedInteraction = 11,
    CompletedDirectionChoice = 12,
    Dying = 13,
    Dead = 14,
    InventoryOpen = 15,
    Ragdolling = 16,
    MoveTeleport = 17,
    MoveJump = 18,
}

public enum BoardStateEventLogType {
    Error = 0,
    RunningBoardAction = 1,
    QueueingBoardAction = 2,
    ClearCurrentAction = 3,
    SetPlayerState = 4,
}

/// <summary>
/// DIFFICULTYCOUNT is 3, the number of difficulties declared before it (Easy 0, Normal 1, Hard 2),
/// so it works as an exclusive upper bound for them.
/// </summary>
public enum BotDifficulty {
    Easy = 0,
    Normal = 1,
    Hard = 2,
    DIFFICULTYCOUNT = 3,
}

public enum BoxDropAIState {
    None = 0,
}

public enum BrushAction {
    Subtract = 0,
    Add = 1,
    Decrease = 2,
    Increase = 3,
    DecreaseRelative = 4,
    IncreaseRelative = 5,
    Smooth = 6,
}

public enum BrushShape {
    Sphere = 0,
    Cube = 1,
    Cylinder = 2,
}

/// <summary>
/// NONE is 2 and comes last, so default(BuffType) is BOMB_RANGE rather than NONE.
/// </summary>
public enum BuffType {
    BOMB_RANGE = 0,
    BOMB_COUNT = 1,
    NONE = 2,
}

/// <summary>
/// Count is 7 and includes Unassigned (0) among the members before it.
/// default(BulletDodgeBulletType) is Unassigned.
/// </summary>
public enum BulletDodgeBulletType {
    Unassigned = 0,
    Left3 = 1,
    Right3 = 2,
    Left6 = 3,
    Right6 = 4,
    Spinner = 5,
    Vertical = 6,
    Count = 7,
}

public enum BurglarAIState {
    Idle = 0,
    SeekingFirstItem = 1,
    SeekingAdditionalItems = 2,
    ReturningItems = 3,
}

public enum CameraFollowType {
    Circle = 0,
    Square = 1,
}

public enum CameraShakeType {
    Translational = 0,
    Rotational = 1,
    Both = 2,
}

public enum ChallengeItemGameType {
    RoadDodge = 0,
    Paddles = 1,
}

public enum ChallengeItemState {
    ChooseOpponent = 0,
    ChooseGame = 1,
    WaitingForReady = 2,
    GameCountdown = 3,
    PlayingGame = 4,
    Finalizing = 5,
}

public enum ChristmasTheftAIState {
    SeekingPresent = 0,
    ReturningPresent = 1,
}

public enum ChristmasTheftPresentState {
    Free = 0,
    Held = 1,
    Owned = 2,
}

public enum ChunkRenderMode {
    Shaded = 0,
    Wireframe = 1,
    ShadedWireframe = 2,
}

public enum ClipShapeType {
    Plane = 0,
}

public enum ClothAttachmentIndexType {
    Random = 0,
    Step = 1,
    Static = 2,
}

public enum CloudShadowsQuality {
    Disabled = 0,
    Enabled = 1,
}

public enum ComplexValueType {
    Constant = 0,
    RandomBetweenTwoValues = 1,
}

public enum ComponentIconColor {
    White = 0,
    Blue = 1,
    Green = 2,
    Orange = 3,
    Yellow = 4,
    Purple = 5,
    Cyan = 6,
    Red = 7,
    Red2 = 8,
}

public enum ConnectToHostResultType {
    Success = 0,
    Failure = 1,
}

public enum ControllerDisconnectedHandlerState {
    None = 0,
    WaitingForContinue = 1,
    IncorrectProfileResponse = 2,
}

public enum CosmeticType {
    Skin = 0,
    Hat = 1,
    Cape = 2,
    Color = 3,
    BodyExtra = 4,
    Tombstone = 5,
    VictoryAnimation = 6,
}

/// <summary>
/// NotLoggedIn is 1 and Failure is 2 here, while CreateSessionResultType uses the opposite numbers.
/// Converting between the two types by integer value would swap these meanings.
/// </summary>
public enum CreateLobbyResultType {
    Success = 0,
    NotLoggedIn = 1,
    Failure = 2,
}

public enum CreateSecureConnectionResultType {
    Success = 0,
    Failure = 1,
}

public enum CreateSessionResultType {
    Success = 0,
    Failure = 1,
    NotLoggedIn = 2,
}

public enum DebuggingMode {
    NewGamesOnline = 0,
    LoadSavedGamesLocal = 1,
    LoadSavedGamesOnline = 2,
    /// <summary>
    /// COUNT is 3, matching the three modes numbered 0 to 2.
    /// </summary>
    COUNT = 3,
}

public enum DebuggingState {
    FirstLoad = 0,
    Menu = 1,
    Host = 2,
    Client = 3,
}

public enum Delimiter {
    SemiColon = 0,
    Tab = 1,
}

/// <summary>
/// One value can name several platforms at once. For example, PS4 | PS4Pro is 16 + 32 = 48, and
/// None (0) names no platform.
/// </summary>
[Flags]
public enum DetailPlatform {
    None = 0,
    PC = 1,
    XB1 = 2,
    XB1S = 4,
    XB1X = 8,
    PS4 = 16,
    PS4Pro = 32,
    Switch = 64,
}

public enum DetailQuality {
    Low = 0,
    Medium = 1,
    High = 2,
}

public enum DialogType {
    OK = 0,
    YesNo = 1,
}

public enum DisconnectUserEventType {
    None = 0,
    AcceptedInvite = 1,
    LeftGame = 2,
}

public enum EditorState {
    Editing = 0,
    EnteringPlayMode = 1,
    PlayMode = 2,
    ExitingPlayMode = 3,
}

public enum EffectsQuality {
    Low = 0,
    Medium = 1,
    High = 2,
}

public enum ExecutionPath {
    Flow = 0,
    Output = 1,
}

public enum FadeType {
    In = 0,
    Out = 1,
}

public enum FieldType {
    Resolution = 0,
    WindowMode = 1,
    VSyncCount = 2,
    Display = 3,
    AntiAliasing = 4,
    Bloom = 5,
    AmbientOcclusion = 6,
    Shadows = 7,
    ShadowResolution = 8,
    MasterVolume = 9,
    MusicVolume = 10,
    EffectsVolume = 11,
    BloodEffects = 12,
    ControllerRumble = 13,
    RefreshRate = 14,
    Language = 15,
    ChatEnabled = 16,
    CameraShake = 17,
    UseXInput = 18,
    TargetFrameRate = 19,
    ShowNametags = 20,
    MainMenuBackground = 21,
}

public enum FillType {
    FillToY = 0,
    FillAllButEdges = 1,
    FillCylinder = 2,
    Sphere = 3,
    PerlinNoise = 4,
    Ring = 5,
}

public enum FinderGameState {
    Loading = 0,
    ShowSharkPlayer = 1,
    PlayersMove = 2,
    FadeOut = 3,
    FadeWait = 4,
    FadeIn = 5,
    StartGameWait = 6,
    PlayGame = 7,
    HelicopterActive = 8,
}

public enum FlickerFunction {
    Sin = 0,
    Triangle = 1,
    Square = 2,
    Saw = 3,
    InvertedSaw = 4,
    Noise = 5,
    LerpNoise = 6,
}

public enum ForceGlyphPlatform {
    None = 0,
    XboxOne = 1,
    Playstation4 = 2,
    Switch = 3,
    SteamDeck = 4,
}

/// <summary>
/// On is 3, numerically equal to BoardItemsOnly | MinigamesOnly (1 | 2), although the type has no
/// [Flags] attribute.
/// </summary>
public enum FriendlyFireMode {
    Off = 0,
    BoardItemsOnly = 1,
    MinigamesOnly = 2,
    On = 3,
}

public enum GameBoardState {
    Loading = 0,
    Initializing = 1,
    DetermineTurnOrder = 2,
    PlayTurns = 3,
    SpawnGoal = 4,
    Minigame = 5,
    ShowMinigameResults = 6,
    SelectingMinigame = 7,
    EndingGame = 8,
    LoadingSave = 9,
    MinigamesOnlyPlay = 10,
    ShowingKiller = 11,
    KillersTurn = 12,
    PummelAwards = 13,
    RunPersistentItems = 14,
}

public enum GameEventTheme {
    None = 0,
    Halloween = 1,
    Christmas = 2,
}

public enum GameModifierType {
    BoardModifier = 0,
    MinigameModifier = 1,
    GlobalMinigameModifier = 2,
}

public enum GameState {
    MainMenu = 0,
    GameBoard = 1,
    MinigamesOnly = 2,
}

/// <summary>
/// Numbering starts at 0, unlike BoardModifierID, so the default value here is
/// ScreenFlipHorizontal.
/// </summary>
public enum GlobalMinigameModifierID {
    ScreenFlipHorizontal = 0,
    ScreenFlipVertical = 1,
}

public enum GradientDir {
    Vertical = 0,
    Horizontal = 1,
    DiagonalLeftToRight = 2,
    DiagonalRightToLeft = 3,
}

public enum GradientMode {
    Global = 0,
    Local = 1,
}

public enum IcebergAIState {
    None = 0,
}

public enum IcebergUpdateType {
    Time = 0,
    PlayerCollisionStay = 1,
}

[Serializable]
public enum IconColor {
    White = 0,
    LightningYellow = 1,
    Vector3Green = 2,
    BoolPurple = 3,
    IntBlue = 4,
    StringOrange = 5,
    QuaternionRed = 6,
    BoxColliderGreen = 7,
    MeshBlue = 8,
    ShadowQualityGrey = 9,
    TransformRed = 10,
    MinigameRed = 11,
    ItemBlue = 12,
    BoardGreen = 13,
    BoardSpaceYellow = 14,
    PhysicsGreen = 15,
    RenderingBlue = 16,
    AudioOrange = 17,
    PropCyan = 18,
    PrefabBlue = 19,
    SimpleItemGreen = 20,
    /// <summary>
    /// COUNT is 21, one past SimpleItemGreen (20), so it fits as the length of an array indexed by
    /// colour.
    /// </summary>
    COUNT = 21,
}

[Serializable]
public enum IconType {
    Circle = 0,
    Arrows = 1,
    ArrowsSpin = 2,
    Grid4 = 3,
    TableCells = 4,
    LocationCrossHairs = 5,
    Cube = 6,
    Square = 7,
    ListDropdown = 8,
    Clock = 9,
    CalculatorSimple = 10,
    AtomSimple = 11,
    BoltLightning = 12,
    SquareRootVariable = 13,
    CodeBranch = 14,
    Bug = 15,
    ObjectSubtract = 16,
    DiagramVenn = 17,
    Function = 18,
    Folder = 19,
    Item = 20,
    Map = 21,
    Minigame = 22,
    BoardSpace = 23,
    ArrowsRepeat1 = 24,
    HeadSideBrain = 25,
    Prop = 26,
    Comparison = 27,
    Picture = 28,
    Audio = 29,
    Camera = 30,
    Chat = 31,
    Skull = 32,
    Score = 33,
    Shoot = 34,
    Particles = 35,
    WeaponStop = 36,
    Wait = 37,
    Eye = 38,
    Palette = 39,
    Arrow = 40,
    ArrowsMaximize = 41,
    Text = 42,
    AlignLeft = 43,
    AlignCenter = 44,
    AlignRight = 45,
    Bold = 46,
    Underline = 47,
    Italic = 48,
    Strikethrough = 49,
    Note = 50,
    Sword = 51,
    Heart = 52,
    PrefabCubes = 53,
    File = 54,
    Texture = 55,
    WorldEurope = 56,
    Crown = 57,
    UserGear = 58,
    PlayCircle = 59,
    Carrot = 60,
    Heal = 61,
    Damage = 62,
    Keys = 63,
    Trophy = 64,
    Rabbit = 65,
    Water = 66,
    Stars = 67,
    ObjectCopy = 68,
    Person = 69,
    BoardSpacePlus = 70,
    BoardPopup = 71,
    /// <summary>
    /// COUNT is 72, one past BoardPopup (71), the last icon.
    /// </summary>
    COUNT = 72,
}
