/*
 * Keeps the editor's icon characters and colours as static data and turns an icon-and-colour pair
 * into a string ready to draw. The named constants give single icon characters for direct use in
 * labels. The Icons and IconColors tables are read by position, using the integer values of
 * IconType and IconColor as indexes. GetIconString joins the colour's ToImGuiStringRGBA text, the
 * icon character and EditorSystem.TextDefaultColorString, and stores the result in a 72 by 72
 * cache so each pair is built only once. Three dictionaries map type names to an icon and a colour
 * for callers to look up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every member is static, and the readonly tables are created the first time the class is used; at
/// that moment EditorSystem's colour fields are also read.
/// </summary>
public static class EditorIcons
{
    public const string Flag = "\uf024";
    public const string Play = "\uf04b";
    public const string Pause = "\uf04c";
    public const string Stop = "\uf04d";
    public const string AINode = "\uf1e0";
    public const string ZoomIn = "\uf00e";
    public const string ZoomOut = "\uf010";
    public const string Chat = "\uf4ad";
    public const string Tutorials = "\uf02d";
    public const string About = "\uf05a";
    public const string Home = "\uf015";
    public const string DarkTheme = "\uf186";
    public const string LightTheme = "\uf0eb";
    public const string DirectionalLight = "\uf185";
    public const string FlashLight = "\uf8b8";
    public const string CircleHollow = "\uf111";
    public const string MagnifyingGlass = "\uf002";
    public const string SceneView = "\uf030";
    public const string Hierarchy = "\uf0e8";
    public const string MeshCollider = "\uf6cf";
    public const string ParticleSystem = "\uf2dc";
    public const string Rigidbody = "\uf1b3";
    public const string SphereCollider = "\uf5ed";
    public const string CapsuleCollider = "\uf46b";
    public const string BoxCollider = "\uf5ef";
    public const string Transform = "\uf3c5";
    public const string Script = "\uf15c";
    /// <summary>
    /// Light, LightTheme and Lighting hold the same character, so they draw the same glyph.
    /// </summary>
    public const string Light = "\uf0eb";
    public const string LineRenderer = "\uf064";
    public const string MeshRenderer = "\uf00a";
    public const string NewFile = "\uf15b";
    public const string Open = "\uf07b";
    public const string OpenRecent = "\uf07c";
    public const string Save = "\uf0c7";
    /// <summary>
    /// SaveAs shares its character with Copy, so the two look identical in menus.
    /// </summary>
    public const string SaveAs = "\uf0c5";
    public const string Exit = "\uf2f5";
    public const string Delete = "\uf2ed";
    public const string Import = "\uf56f";
    public const string Texture = "\uf03e";
    public const string Video = "\uf008";
    public const string Mesh = "\ue4e2";
    public const string Music = "\uf001";
    public const string FolderBack = "\uf34b";
    public const string BugSlash = "\uf7f9";
    /// <summary>
    /// ImGUI uses the same character as Open.
    /// </summary>
    public const string ImGUI = "\uf07b";
    public const string ResetLayout = "\uf2d2";
    public const string Undo = "\uf0e2";
    public const string Redo = "\uf01e";
    public const string Cut = "\uf0c4";
    public const string Copy = "\uf0c5";
    public const string Paste = "\uf0ea";
    public const string Duplicate = "\uf24d";
    public const string Rename = "\uf31c";
    public const string RenamePencil = "\uf303";
    public const string GameObject = "\uf1b2";
    public const string Box = "\uf6d1";
    public const string Plane = "\uf2fc";
    public const string Prop = "\uf1bb";
    public const string Carrot = "\uf787";
    public const string Heal = "\uf469";
    public const string Damage = "\uf043";
    /// <summary>
    /// ScriptEditor and Script share a character, as do Screenshot and SceneView, and QuestionMark
    /// and GizmoIcon.
    /// </summary>
    public const string ScriptEditor = "\uf15c";
    public const string Gear = "\uf013";
    public const string WorkshopPublish = "\uf093";
    public const string WorkshopDownload = "\uf019";
    public const string WorkshopSettings = "\uf7d9";
    public const string Steam = "\uf1b6";
    public const string Lighting = "\uf0eb";
    public const string Stars = "\uf890";
    public const string PostProcess = "\uf302";
    public const string RightArrow = "\uf30b";
    public const string LeftArrow = "\uf30a";
    public const string RightChevron = "\uf054";
    public const string Camera = "\uf03d";
    public const string FilmCamera = "\uf8a9";
    public const string RotateCamera = "\uf2f1";
    public const string CameraFollow = "\uf8ac";
    public const string GizmoIcon = "\uf059";
    public const string TimesCircle = "\uf057";
    public const string ChevronDown = "\uf329";
    public const string ChevronUp = "\uf32c";
    public const string AudioListener = "\uf025";
    public const string AudioSource = "\uf028";
    public const string ModSettings = "\uf0ad";
    public const string CharacterController = "\uf11b";
    public const string CharacterMover = "\uf70c";
    public const string Person = "\uf183";
    public const string File = "\uf1c9";
    public const string Trigger = "\uf085";
    public const string Circle = "\uf111";
    public const string Unknown = "\uf69f";
    public const string Array = "\uf5fd";
    public const string NavMeshAgeent = "\uf4d7";
    public const string ArrowsUpDownLeftRight = "\uf047";
    public const string ArrowsSpin = "\ue4bb";
    public const string Grid4 = "\ue198";
    public const string DotCircle = "\uf192";
    public const string Error = "\uf06a";
    public const string Warning = "\uf071";
    public const string Log = "\uf4ad";
    public const string Octagon = "\uf306";
    public const string LayerPlus = "\uf5ff";
    public const string ValueAbs = "\uf6a6";
    public const string Graph = "\uf542";
    public const string FileGraph = "\uf1c9";
    public const string Item = "\uf723";
    public const string Map = "\uf867";
    public const string Minigame = "\uf11b";
    public const string BoardSpace = "\uf312";
    public const string BoardSpacePlus = "\uf300";
    public const string CirclePlus = "\uf055";
    public const string AI = "\uf544";
    public const string BoardPopup = "\uf2d0";
    public const string TableCells = "\uf00a";
    public const string LocationCrosshairs = "\uf601";
    /// <summary>
    /// Cube and Cubes repeat the characters of GameObject and Rigidbody.
    /// </summary>
    public const string Cube = "\uf1b2";
    public const string Cubes = "\uf1b3";
    public const string Square = "\uf0c8";
    public const string List = "\uf03a";
    public const string ListDropdown = "\uf0c8";
    public const string Clock = "\uf017";
    public const string CalculatorSimple = "\uf64c";
    public const string AtomSimple = "\uf5d3";
    public const string BoltLightning = "\uf0e7";
    public const string SquareRootVariable = "\uf698";
    public const string CodeBranch = "\uf126";
    public const string Bug = "\uf188";
    public const string ObjectSubtract = "\ue49e";
    public const string DiagramVenn = "\ue15a";
    public const string Function = "\uf661";
    public const string ArrowsRepeat1 = "\uf366";
    public const string HeadSideBrain = "\uf808";
    public const string PeopleRoof = "\ue537";
    public const string Comparison = "\uf24e";
    /// <summary>
    /// Nodes equals Graph, and Log equals Chat, so each pair draws the same glyph.
    /// </summary>
    public const string Nodes = "\uf542";
    public const string Check = "\uf00c";
    public const string Cross = "\uf00d";
    public const string Dash = "\uf068";
    public const string CircleCheck = "\uf058";
    public const string QuestionMark = "\uf059";
    public const string WikiBook = "\uf518";
    public const string Tools = "\uf7d9";
    public const string Screenshot = "\uf030";
    public const string Skull = "\uf54c";
    public const string Plus = "\u002B";
    public const string CannonBalls = "\uf77e";
    public const string Eye = "\uf06e";
    public const string Palette = "\uf53f";
    public const string Arrow = "\uf124";
    public const string ArrowsMaximize = "\uf31d";
    public const string Text = "\uf893";
    public const string AlignLeft = "\uf036";
    public const string AlignCenter = "\uf037";
    public const string AlignRight = "\uf038";
    public const string Justified = "\uf039";
    public const string Bold = "\uf032";
    public const string Underline = "\uf0cd";
    public const string Italic = "\uf033";
    public const string Strikethrough = "\uf0cc";
    public const string Note = "\uf249";
    public const string Sword = "\uF71C";
    public const string Heart = "\uf004";
    public const string WorldEurope = "\uf7a2";
    public const string Crown = "\uf521";
    public const string UserGear = "\uf4fe";
    public const string PlayCircle = "\uf144";
    public const string Key = "\uf6f3";
    public const string Trophy = "\uF091";
    public const string Rabbit = "\uf709";
    public const string Water = "\uf773";
    public const string ObjectCopy = "\uf248";

    /// <summary>
    /// The element at position n is the colour for the IconColor whose integer value is n; there
    /// are 21 entries, so any colour index must stay in 0 through 20.
    /// </summary>
    public static readonly Color32[] IconColors = new Color32[]
    {
        Color.white,
        new Color32(253, 219, 85, 255),
        new Color32(149, 217, 93, 255),
        new Color32(163, 103, 204, 255),
        new Color32(86, 144, 204, 255),
        new Color32(214, 148, 070, 255),
        new Color32(209, 112, 092, 255),
        new Color32(180, 255, 119, 255),
        new Color32(115, 179, 224, 255),
        new Color32(180, 171, 152, 255),
        new Color32(224, 88, 79, 255),
        new Color32(224, 102, 102, 255),
        new Color32(109, 158, 235, 255),
        new Color32(147, 196, 125, 255),
        new Color32(255, 217, 102, 255),
        EditorSystem.Green,
        EditorSystem.Blue,
        EditorSystem.Orange,
        EditorSystem.Cyan,
        (Color32)EditorSystem.prefabColor,
        (Color32)EditorSystem.itemColor
    };

    /// <summary>
    /// Position n holds the character for the IconType with value n; there are 72 entries, matching
    /// the rows of m_iconStrings, so adding an entry also means widening that cache.
    /// </summary>
    public static readonly string[] Icons = new string[]
    {
        "\uF111",
        "\uF047",
        "\uF2F1",
        "\uE198",
        "\uF00A",
        "\uF601",
        "\uF1B2",
        "\uF0C8",
        "\uF0C8",
        "\uF017",
        "\uF64C",
        "\uF5D3",
        "\uF0E7",
        "\uF698",
        "\uF126",
        "\uF188",
        "\uE49E",
        "\uE15A",
        "\uF661",
        "\uF07B",
        "\uF723",
        "\uF867",
        "\uF11B",
        "\uF312",
        "\uF366",
        "\uF808",
        "\uF1BB",
        "\uF24E",
        "\uF302",
        "\uF025",
        "\uF8A9",
        "\uF4AD",
        "\uF54C",
        "\uF64C",
        "\uF77E",
        "\uF2DC",
        "\uF04D",
        "\uF017",
        "\uF06E",
        "\uF53F",
        "\uF124",
        "\uF31D",
        "\uF893",
        "\uF036",
        "\uF037",
        "\uF038",
        "\uF032",
        "\uF0CD",
        "\uF033",
        "\uF0CC",
        "\uF249",
        "\uF71C",
        "\uF004",
        "\uF1B3",
        "\uF1C9",
        "\uF03E",
        "\uF7A2",
        "\uF521",
        "\uF4FE",
        "\uF144",
        "\uF787",
        "\uF469",
        "\uF043",
        "\uF6F3",
        "\uF091",
        "\uF709",
        "\uF773",
        "\uF890",
        "\uF248",
        "\uF183",
        "\uF300",
        "\uF2D0"
    };


    /// <summary>
    /// Only three pairs are present; the indexer throws KeyNotFoundException for any other type,
    /// while TryGetValue returns false.
    /// </summary>
    public static readonly Dictionary<IconType, IconColor> TypeToColor = new Dictionary<IconType, IconColor>
    {
        { IconType.BoltLightning, IconColor.LightningYellow },
        { IconType.Folder, IconColor.White },
        { IconType.Arrows, IconColor.Vector3Green },
    };

    /// <summary>
    /// Keys use the default string comparison, which is case-sensitive, so "vector3" would not
    /// match; all three vector names map to the same icon.
    /// </summary>
    public static readonly Dictionary<string, IconType> StringToIconType = new Dictionary<string, IconType>()
    {
        { "Vector2", IconType.Arrows },
        { "Vector3", IconType.Arrows },
        { "Vector4", IconType.Arrows },
        { "MinigameController", IconType.Minigame },
        { "Time", IconType.Clock },
        { "Arithmetic", IconType.CalculatorSimple },
    };

    /// <summary>
    /// Holds the same six keys as StringToIconType, so a name found in one dictionary is also found
    /// in the other.
    /// </summary>
    public static readonly Dictionary<string, IconColor> StringToIconCol = new Dictionary<string, IconColor>()
    {
        { "Vector2", IconColor.Vector3Green },
        { "Vector3", IconColor.Vector3Green },
        { "Vector4", IconColor.Vector3Green },
        { "MinigameController", IconColor.MinigameRed },
        { "Time", IconColor.White },
        { "Arithmetic", IconColor.White },
    };

    public static string GetIconString(IconType icon)
    {
        // Shorthand for the white version of the icon.
        return GetIconString(IconColor.White, icon);
    }

    /// <summary>
    /// Rows are indexed by icon and columns by colour, and every cell starts null; only columns 0
    /// through 20 can be filled, because building a string also reads IconColors.
    /// </summary>
    static string[,] m_iconStrings = new string[72, 72];

    public static string GetIconString(IconColor color, IconType icon)
    {
        // The cache is checked before the tables are read, so an icon value of 72 or above fails
        // here with IndexOutOfRangeException.
        if (string.IsNullOrEmpty(m_iconStrings[(int)icon, (int)color]))
        {
            // A colour value outside 0 through 20 throws here with IndexOutOfRangeException.
            Color32 iconCol = IconColors[(int)color];
            string iconString = Icons[(int)icon];

            // The Color32 to Color cast maps each byte to 0–1 (for example 253 becomes about
            // 0.992) before ToImGuiStringRGBA builds the prefix; later calls return this same
            // string instance.
            m_iconStrings[(int)icon, (int)color] = ((Color)iconCol).ToImGuiStringRGBA() + iconString + EditorSystem.TextDefaultColorString;
        }

        return m_iconStrings[(int)icon, (int)color];
    }

}
