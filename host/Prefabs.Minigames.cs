using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.StandIn;
using UnityEngine.UI;
using UnityEngine.Rendering.PostProcessing;

/// <summary>
/// The minigames' prefabs: the player of each minigame, the score cards, the round timer, the
/// result screen, the world text, the portal a player appears through, the teams' data and the
/// pallets of Forklift Fling. Art is blank: every object a script names is an empty child of the
/// prefab.
/// </summary>
public static partial class Prefabs
{
    /// <summary>
    /// The text that rises over the world, which the minigame scenes' UI spawns.
    /// </summary>
    public const string WorldTextKey = "UI/UIWorldText";

    /// <summary>
    /// The player prefab of each minigame, by the name its controller spawns it with.
    /// </summary>
    private static readonly (string key, System.Type type)[] MinigamePlayers =
    {
        ("BaseMinigamePlayer", typeof(BaseMinigamePlayer)),
        ("TopDownMinigamePlayer", typeof(TopDownMinigamePlayer)),
        ("ThirdPersonMinigamePlayer", typeof(ThirdPersonMinigamePlayer)),
        ("SpeedDemonPlayer", typeof(SpeedDemonPlayer)),
        ("ForkliftFlingPlayer", typeof(ForkliftFlingPlayer)),
        ("RiskyRubberbandsPlayer", typeof(RiskyRubberbandsPlayer)),
        ("SimpleModPlayer", typeof(SimpleModPlayer)),
    };

    public static void RegisterMinigames()
    {
        foreach ((string key, System.Type type) in MinigamePlayers)
        {
            Runtime.RegisterAsset(key, BuildMinigamePlayer(key, type));
        }
        Runtime.RegisterAsset(MinigameController.ScoreUIPrefabKey, BuildUI<UIMinigameScore>("UIMinigameScore", typeof(Animator)));
        Runtime.RegisterAsset(MinigameController.ScoreTeamUIPrefabKey, BuildTeamScoreUI());
        Runtime.RegisterAsset(MinigameController.TimerPrefabKey, BuildUI<UIMinigameTimer>("UIMinigameTimer"));
        Runtime.RegisterAsset(GameManager.MinigameResultsPrefabKey, BuildResultsScreen());
        Runtime.RegisterAsset(PortalEffect.PrefabKey, new GameObject("PortalEffect", typeof(PortalEffect)));
        GameObject worldText = new GameObject("UIWorldText", typeof(RectTransform));
        new GameObject("Text", typeof(RectTransform), typeof(TMPro.TextMeshProUGUI)).transform.SetParent(worldText.transform, false);
        worldText.AddComponent<UIWorldText>();
        Runtime.RegisterAsset(WorldTextKey, worldText);
        foreach (string pallet in new[] { "BasicPallet", "BasicPallet2", "MoneyPallet", "GoldPallet" })
        {
            GameObject palletObject = new GameObject(pallet, typeof(BoxCollider), typeof(Rigidbody));
            FillMinigameFields(palletObject.AddComponent<ForkliftFlingPallet>(), 1);
            Runtime.RegisterAsset("ForkliftFling/" + pallet + ".prefab", palletObject);
        }
        CharacterColorCosmetic[] colors = Resources.LoadAll<CharacterColorCosmetic>(Scenes.CosmeticsFolder + "Colors");
        System.Array.Sort(colors, (a, b) => a.Id.CompareTo(b.Id));
        for (int i = 0; i < 4; i++)
        {
            GameTeamData team = ScriptableObject.CreateInstance<GameTeamData>();
            team.name = "Team" + i;
            team.TeamName = "Team " + (i + 1);
            team.TeamColor = colors[i];
            Runtime.RegisterAsset(GameManager.TeamDataKeyPrefix + i, team);
        }
    }

    /// <summary>
    /// A minigame player: the character controller, mover, navigation agent and third-person
    /// camera the movement looks up, a model with its animation, and the player component with
    /// its objects.
    /// </summary>
    private static GameObject BuildMinigamePlayer(string key, System.Type type)
    {
        GameObject player = new GameObject(key, typeof(CharacterController), typeof(CharacterMover), typeof(NavMeshAgent), typeof(ThirdPersonCamera));
        GameObject model = new GameObject("Model");
        model.transform.SetParent(player.transform, false);
        PlayerAnimation animation = model.AddComponent<PlayerAnimation>();
        animation.Animator = model.AddComponent<Animator>();
        animation.skinnedRenderer = model.AddComponent<SkinnedMeshRenderer>();
        animation.skinnedRenderer.sharedMesh = new Mesh { name = key };
        animation.skinnedRenderer.sharedMaterial = new Material(Shader.Find("Standard")) { name = key };
        // The ragdoll that takes the player's place when it dies.
        animation.playerRagdoll = new GameObject(key + "Ragdoll", typeof(Rigidbody), typeof(SkinnedMeshRenderer));
        Runtime.RegisterAsset(key + "/Ragdoll", animation.playerRagdoll);
        Component component = player.AddComponent(type);
        ((CharacterBase)component).playerAnim = animation;
        if (component is Movement movement)
        {
            movement.playerRoot = model;
        }
        if (component is ForkliftFlingPlayer)
        {
            BuildForklift(component);
        }
        else if (component is RiskyRubberbandsPlayer)
        {
            BuildWatermelon(component);
        }
        FillMinigameFields(component, 2);
        foreach (string field in new[] { "m_thirdPersonCameraPrefab", "m_topDownCameraPrefab" })
        {
            FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic);
            info?.SetValue(component, BuildCameraRig(key + "/" + field));
        }
        return player;
    }

    /// <summary>
    /// The forklift: the car with its body and root, a coloured body with lights, and the roller
    /// whose first child is flung.
    /// </summary>
    private static void BuildForklift(Component player)
    {
        GameObject car = new GameObject("RollyCar", typeof(Rigidbody), typeof(SphereCollider));
        car.transform.SetParent(player.transform, false);
        RollyCar rollyCar = car.AddComponent<RollyCar>();
        rollyCar.rb = car.GetComponent<Rigidbody>();
        rollyCar.root = new GameObject("Root").transform;
        rollyCar.root.SetParent(player.transform, false);
        rollyCar.engineSource = car.AddComponent<AudioSource>();
        GameObject body = new GameObject("Body", typeof(MeshFilter), typeof(MeshRenderer));
        body.transform.SetParent(rollyCar.root, false);
        body.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = "Forklift" };
        GameObject light = new GameObject("Light", typeof(Light));
        light.transform.SetParent(body.transform, false);
        GameObject roller = new GameObject("RollerRoot");
        roller.transform.SetParent(rollyCar.root, false);
        new GameObject("Flung").transform.SetParent(roller.transform, false);
        Scenes.SetField(player, "m_rollyCar", rollyCar);
        Scenes.SetField(player, "m_coloredRenderers", new[] { body.GetComponent<MeshRenderer>() });
        Scenes.SetField(player, "m_lights", new System.Collections.Generic.List<Light> { light.GetComponent<Light>() });
        Scenes.SetField(player, "m_rollerRoot", roller.transform);
        Scenes.SetField(player, "m_flingClips", new AudioClip[0]);
    }

    /// <summary>
    /// The watermelon with the part that shakes, and the band prefab with its six colours.
    /// </summary>
    private static void BuildWatermelon(Component player)
    {
        GameObject melon = new GameObject("Watermelon");
        melon.transform.SetParent(player.transform, false);
        new GameObject("SizeShake").transform.SetParent(melon.transform, false);
        Scenes.SetField(player, "m_watermelon", melon.transform);
        Scenes.SetField(player, "m_watermelonWidth", AnimationCurve.Linear(0f, 1f, 1f, 1f));
        Scenes.SetField(player, "m_squishedWatermelonScale", new Vector3(1.2f, 0.6f, 1.2f));

        GameObject band = new GameObject("RubberBand");
        RiskyRubberbandsBand bandComponent = band.AddComponent<RiskyRubberbandsBand>();
        Material[] colors = new Material[6];
        for (int i = 0; i < colors.Length; i++)
        {
            colors[i] = new Material(Shader.Find("Standard")) { name = "Band" + i };
        }
        Scenes.SetField(bandComponent, "m_colorMats", colors);
        FillMinigameFields(bandComponent, 1);
        Runtime.RegisterAsset("RiskyRubberbands/RubberBand", band);
        Scenes.SetField(player, "m_rubberBandPrefab", band);
    }

    /// <summary>
    /// The prefab of a camera on a rig, registered under the key: the rig holds the screen-effect
    /// volume, the camera its shake and listener.
    /// </summary>
    internal static GameObject BuildCameraRig(string key)
    {
        GameObject rig = new GameObject(key.Substring(key.LastIndexOf('/') + 1), typeof(PostProcessVolume));
        GameObject camera = new GameObject("Camera", typeof(Camera), typeof(CameraShake), typeof(AudioListener));
        camera.transform.SetParent(rig.transform, false);
        camera.GetComponent<AudioListener>().enabled = false;
        Runtime.RegisterAsset(key, rig);
        return rig;
    }

    /// <summary>
    /// A team's score panel: a score card for each of up to four members, each in a slot of its own.
    /// </summary>
    private static GameObject BuildTeamScoreUI()
    {
        GameObject panel = new GameObject("UIMinigameScoreTeam", typeof(RectTransform), typeof(Animator));
        UIMinigameScoreTeam team = panel.AddComponent<UIMinigameScoreTeam>();
        UIMinigameScore[] cards = new UIMinigameScore[4];
        for (int i = 0; i < cards.Length; i++)
        {
            GameObject slot = new GameObject("Slot" + i, typeof(RectTransform));
            slot.transform.SetParent(panel.transform, false);
            GameObject card = BuildUI<UIMinigameScore>("UIMinigameScore", typeof(Animator));
            card.transform.SetParent(slot.transform, false);
            cards[i] = card.GetComponent<UIMinigameScore>();
        }
        Scenes.SetField(team, "m_minigamePlayerScores", cards);
        FillMinigameFields(team, 2);
        return panel;
    }

    /// <summary>
    /// The result screen with its row prefabs: a player's row and a team's panel, each with a
    /// marker per placement, the team's with a row per member.
    /// </summary>
    private static GameObject BuildResultsScreen()
    {
        GameObject playerRow = BuildUI<UIMinigameResultsPlayerResult>("UIMinigameResultsPlayerResult");
        UIMinigameResultsPlayerResult playerResult = playerRow.GetComponent<UIMinigameResultsPlayerResult>();
        AddPlacementMarkers(playerResult.GetPlacementContainerTransform());
        Runtime.RegisterAsset("UI/UIMinigameResultsPlayerResult", playerRow);

        GameObject teamPanel = new GameObject("UIMinigameResultsTeamResult", typeof(RectTransform));
        UIMinigameResultsTeamResult teamResult = teamPanel.AddComponent<UIMinigameResultsTeamResult>();
        UIMinigameResultsTeamPlayerResult[] members = new UIMinigameResultsTeamPlayerResult[4];
        for (int i = 0; i < members.Length; i++)
        {
            GameObject member = new GameObject("Member" + i, typeof(RectTransform));
            member.transform.SetParent(teamPanel.transform, false);
            members[i] = member.AddComponent<UIMinigameResultsTeamPlayerResult>();
            FillMinigameFields(members[i], 1);
            AddPlacementMarkers((Transform)typeof(UIMinigameResultsTeamPlayerResult).GetField("m_placementsParent", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(members[i]));
        }
        Scenes.SetField(teamResult, "m_playerUIs", members);
        FillMinigameFields(teamResult, 1);
        AddPlacementMarkers((Transform)typeof(UIMinigameResultsTeamResult).GetField("m_placementsParent", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(teamResult));
        Runtime.RegisterAsset("UI/UIMinigameResultsTeamResult", teamPanel);

        GameObject screen = new GameObject("MinigameResultsScreen", typeof(RectTransform));
        MinigameResultsScreen resultsScreen = screen.AddComponent<MinigameResultsScreen>();
        resultsScreen.playerResultPrefab = playerResult;
        resultsScreen.teamResultPrefab = teamResult;
        FillMinigameFields(resultsScreen, 1);
        return screen;
    }

    private static void AddPlacementMarkers(Transform parent)
    {
        for (int i = 0; i < 8; i++)
        {
            new GameObject("Placement" + i, typeof(RectTransform)).transform.SetParent(parent, false);
        }
    }

    private static GameObject BuildUI<T>(string name, params System.Type[] components) where T : Component
    {
        GameObject ui = new GameObject(name, typeof(RectTransform));
        foreach (System.Type type in components)
        {
            ui.AddComponent(type);
        }
        FillMinigameFields(ui.AddComponent<T>(), 2);
        return ui;
    }

    /// <summary>
    /// Gives every empty serialized field of the component that holds an object its own blank
    /// child: an empty object, or one with the field's component (itself filled in, depth levels
    /// down).
    /// </summary>
    internal static void FillMinigameFields(Component component, int depth)
    {
        for (System.Type type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false))
                    continue;
                if (field.GetValue(component) is Object current && current != null)
                    continue;
                System.Type fieldType = field.FieldType;
                GameObject child;
                if (fieldType == typeof(GameObject))
                {
                    child = new GameObject(field.Name);
                    child.transform.SetParent(component.transform, false);
                    field.SetValue(component, child);
                }
                else if (fieldType == typeof(Transform) || fieldType == typeof(RectTransform))
                {
                    child = new GameObject(field.Name, typeof(RectTransform));
                    child.transform.SetParent(component.transform, false);
                    field.SetValue(component, child.transform);
                }
                else if (typeof(Component).IsAssignableFrom(fieldType) && !fieldType.IsAbstract && depth > 0)
                {
                    child = new GameObject(field.Name, typeof(RectTransform));
                    child.transform.SetParent(component.transform, false);
                    if (fieldType == typeof(UIMinigameScoreText))
                    {
                        // The score text writes into the Text beside it, and pops up its gains.
                        child.AddComponent<Text>();
                        GameObject gain = new GameObject("ScoreGain", typeof(RectTransform));
                        FillMinigameFields(gain.AddComponent<UIScoreGainText>(), 1);
                        Runtime.RegisterAsset("UI/UIScoreGainText", gain);
                        child.AddComponent<UIMinigameScoreText>();
                        typeof(UIMinigameScoreText).GetField("m_scoreGainPrefab", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(child.GetComponent<UIMinigameScoreText>(), gain);
                    }
                    else if (fieldType == typeof(Text) && component is MinigameUIHealthBar)
                    {
                        // The health text is coloured by the gradient beside it.
                        child.AddComponent<UIGradient>();
                    }
                    Component added = child.GetComponent(fieldType) ?? child.AddComponent(fieldType);
                    field.SetValue(component, added);
                    if (added is Renderer renderer)
                    {
                        renderer.sharedMaterial = new Material(Shader.Find("Standard")) { name = field.Name };
                    }
                    if (added is MonoBehaviour)
                    {
                        FillMinigameFields(added, depth - 1);
                    }
                }
                else if (fieldType == typeof(Material))
                {
                    field.SetValue(component, new Material(Shader.Find("Standard")) { name = field.Name });
                }
            }
        }
    }
}
