/*
 * Holds the serializable settings of a board mod and draws its editor inspector. BoardMod either
 * builds an instance around its own MapDetails or reads one from JSON through the parameterless
 * constructor and then calls SetMapDetails and SetMod, so m_mapDetails stays unset until that
 * happens. DrawInspectorUI draws grouped ImGui panels that write straight into the shared
 * MapDetails and into the nested camera and custom-space settings. The camera panel also places a
 * preview camera, and the extents panel draws gizmos. BoardMod reads UseCustomBoardSize on save to
 * decide whether computed extents replace the edited ones.
 */
using UnityEngine;
using ModSystem;
using ModSystem.Logic;
using System;
using System.Linq;

[Serializable]
public class BoardModCameraSettings
{
    /// <summary>
    /// 0 is perspective and 1 is orthographic, matching the combo order in DrawCameraSettingsUI;
    /// CameraFov applies only in mode 0 and CameraSize only in mode 1.
    /// </summary>
    public int CameraMode = 0;
    public float CameraViewAngle = 37.5f;
    public float CameraFov = 60f;
    /// <summary>
    /// Distance from the target along the elevation angle; DrawCameraSettingsUI resets it to 13 or
    /// 40 whenever the mode changes.
    /// </summary>
    public float CameraDistance = 13.0f;
    public float CameraSize = 5.0f;
}

[Serializable]
public class BoardModCustomSpaceSettings
{
    /// <summary>
    /// Only these references are serialized; CustomSpacePrefabs converts between them and prefabs
    /// on each access, so the getter builds a new array on every call.
    /// </summary>
    [SerializeField]
    private ModAssetReference<PummelPrefab>[] m_customSpacePrefabs = new ModAssetReference<PummelPrefab>[0];

    public PummelPrefab[] CustomSpacePrefabs
    {
        get
        {
            if(m_customSpacePrefabs.Length == 0)
            {
                return new PummelPrefab[0];
            }

            return m_customSpacePrefabs.Select(s => s.Asset).ToArray();
        }
        set
        {
            m_customSpacePrefabs = value.Select(s => new ModAssetReference<PummelPrefab>(s)).ToArray();
        }
    }

    /// <summary>
    /// BoardMod.OnRuntimeLoadSuccessful calls this on every stored reference before
    /// ModBoardSpace.UpdateAllSpaces runs.
    /// </summary>
    public void GetPrefabs()
    {
        foreach(var asset in m_customSpacePrefabs)
        {
            asset.OnAfterDeserialize();
        }
    }
}

[Serializable]
public class ModCustomSpace
{
    public string Name = "Default";
    public Color EdgeColor = Color.grey;
    public Texture2D Icon;
}

[Serializable]
public class BoardModSettings : ModSettings
{
    public BoardModCameraSettings CameraSettings = new BoardModCameraSettings();
    public BoardModCustomSpaceSettings CustomSpaceSettings = new BoardModCustomSpaceSettings();

    public bool UseCustomBoardSize;

    /// <summary>
    /// The same instance BoardMod holds, so edits made here change what BoardMod saves and what the
    /// game manager receives.
    /// </summary>
    private MapDetails m_mapDetails;
    /// <summary>
    /// Cached preview target; the search in UpdatePreviewCamera reruns only once Unity's null check
    /// reports this Transform missing or destroyed.
    /// </summary>
    private Transform m_previewBoardNodeTransform = null;
    
    /// <summary>
    /// Used when settings are read back from JSON; the mod and map details must then be supplied
    /// through SetMod and SetMapDetails before drawing.
    /// </summary>
    public BoardModSettings()
    {

    }

    public BoardModSettings(PummelMod mod, MapDetails mapDetails, ModLoadType loadType) : base(mod)
    {
        m_mapDetails = mapDetails;

        // Background initialization leaves the clips and volumes on MapDetails untouched; any
        // other load type overwrites them with these defaults.
        if (loadType != ModLoadType.BackgroundInitialize)
        {
            // Default music and ambience
            m_mapDetails.music = GetClip((SerializableGuid)"3ac2bff4-9bc6-406e-8e6f-b725dc69e08a");
            m_mapDetails.musicVol = 0.3f;
            m_mapDetails.ambience = GetClip((SerializableGuid)"05f5b5c8-5190-49d7-ad7a-f154db4e4f29");
            m_mapDetails.ambienceVol = 0.5f;
        }
    }

    /// <summary>
    /// Returns null when the GUID is empty, no asset matches it, or the asset has no Unity object;
    /// the explicit cast throws if that object is not an AudioClip.
    /// </summary>
    public AudioClip GetClip(SerializableGuid guid)
    {
        if (guid != SerializableGuid.Empty)
        {
            ModAsset asset = WorkshopController.Instance.GetAssetWithGuid(guid);
            if (asset != null && asset.unityObjectAddressable != null)
            {
                return (AudioClip)asset.unityObjectAddressable;
            }
        }
        return null;
    }

    public string[] GetSpaceNames()
    {
        var prefabs = CustomSpaceSettings.CustomSpacePrefabs;
        string[] names = new string[prefabs.Length];
        for(int i = 0; i < names.Length; i++)
        {
            // Unset slots still get a label so indices stay aligned with the prefab array, e.g.
            // [a, null] gives ["a", "Empty (1)"].
            names[i] = prefabs[i] == null ? $"Empty ({i})" : prefabs[i].name;
        }

        return names;
    }

    public void SetMapDetails(MapDetails mapDetails)
    {
        m_mapDetails = mapDetails;
    }

    public override void DrawInspectorUI()
    {
        base.DrawInspectorUI();

        // Captured before each group so the help button lands beside that group's header.
        Vector2 cursorPos = ImGui.GetCursorPos();
        if (ModEditorGui.StartGroup("Board Details", "These values are displayed in the lobby and ingame."))
        {
            DrawMapDetailsUI();
        }
        // EndGroup runs whether or not the group opened, keeping every StartGroup paired.
        ModEditorGui.EndGroup();
        ModEditorGui.DrawWikiURLButton("https://workshop.example/wiki/Mod_Settings#Board_Mod_Settings", cursorPos, "##BoardSettings");

        cursorPos = ImGui.GetCursorPos();
        if (ModEditorGui.StartGroup("Custom Spaces", "Add custom spaces to a board map. With specific icons colors and custom actions."))
        {
            DrawCustomSpaceSettings();
        }
        ModEditorGui.EndGroup();
        ModEditorGui.DrawWikiURLButton("https://workshop.example/wiki/Custom_Board_Space", cursorPos, "##CustomSpaces");

        if (ModEditorGui.StartGroup("Board Size", "The size of the board is generated automatically each time you save but you can set this size manually if you wish. This size is used to restrict how far the camera and items can move, keeping them within the bounds of the board."))
        {
            DrawMapExtentsUI();
        }
        ModEditorGui.EndGroup();

        // The preview camera is updated only from inside this group, so it is created or moved
        // only while the panel is open.
        if (ModEditorGui.StartGroup("Camera Settings", "Adjust how the camera views the board. \nElevation angle describes the angle that the camera looks down on the players at, with lowwer values being more shallow. \nDistance is how far from the players the camera will be."))
        {
            DrawCameraSettingsUI();
        }
        ModEditorGui.EndGroup();

        if (ModEditorGui.StartGroup("Music & Ambient Sound", "Set the sounds that will play on your board."))
        {
            ModEditorGui.InputObject("Music Clip", "music", typeof(MapDetails), m_mapDetails.music, m_mapDetails, AssetLocation.Internal | AssetLocation.External);
            ImGui.Indent(16f);
            m_mapDetails.musicVol = ModEditorGui.InputSliderFloat("Music Volume", m_mapDetails.musicVol, 0f, 1f);
            ImGui.Unindent(16f);
            ModEditorGui.InputObject("Ambient Clip", "ambience", typeof(MapDetails), m_mapDetails.ambience, m_mapDetails, AssetLocation.Internal | AssetLocation.External);
            ImGui.Indent(16f);
            m_mapDetails.ambienceVol = ModEditorGui.InputSliderFloat("Ambience Volume", m_mapDetails.ambienceVol, 0f, 1f);
            ImGui.Unindent(16f);
        }
        ModEditorGui.EndGroup();

        DrawLightingAndScreenEffectsUI();
    }

    /// <summary>
    /// Keeps a preview camera only while the editor is in the Editing state and aims it at the
    /// board's start node, or at the first node if none is a start node.
    /// </summary>
    private void UpdatePreviewCamera()
    {
        if(EditorSystem.Instance.State == EditorState.Editing)
        {
            CreatePreviewCamera();
        }
        else
        {
            DestroyPreviewCamera();
        }
        
        if(m_modPreviewCamera != null)
        {
            if(m_previewBoardNodeTransform == null)
            {
                BoardNode[] nodes = GameObject.FindObjectsOfType<BoardNode>();
                foreach(BoardNode node in nodes)
                {
                    if(node.BaseNodeType == BoardNodeType.Start)
                    {
                        m_previewBoardNodeTransform = node.transform;
                        break;
                    }
                }

                if(m_previewBoardNodeTransform == null && nodes.Length > 0)
                {
                    m_previewBoardNodeTransform = nodes[0].transform;
                }
            }

            // Default game position
            Vector3 pos = new Vector3(0.0f, 0.4325f, 0f);

            if(m_previewBoardNodeTransform != null)
            {
                pos += m_previewBoardNodeTransform.position;
            }

            // The camera sits on a circle of radius CameraDistance behind the target and pitches
            // down by the elevation angle, so it looks at the target; at 37.5° and 13 it sits
            // about 7.91 up and 10.31 back.
            m_modPreviewCamera.transform.SetPositionAndRotation(pos + new Vector3(0f, Mathf.Sin(Mathf.Deg2Rad * CameraSettings.CameraViewAngle) * CameraSettings.CameraDistance, -Mathf.Cos(Mathf.Deg2Rad * CameraSettings.CameraViewAngle) * CameraSettings.CameraDistance), Quaternion.Euler(CameraSettings.CameraViewAngle, 0f, 0f));

            m_modPreviewCamera.SetPerspectiveMode(CameraSettings.CameraMode);
            if (CameraSettings.CameraMode == 1)
            {
                m_modPreviewCamera.SetSize(CameraSettings.CameraSize);
            }
            else
            {
                m_modPreviewCamera.SetFov(CameraSettings.CameraFov);
            }

            m_modPreviewCamera.DrawFrustumGizmo();

            // Shows the current map extents so the camera view can be compared against the board
            // bounds.
            m_modPreviewCamera.DrawAreaGizmo(m_mapDetails.mapExtents);
        }
    }

    private void DrawCameraSettingsUI()
    {
        if(CameraSettings == null)
        {
            return;
        }

        // Elevation is limited to 14–90°, where 90 looks straight down.
        CameraSettings.CameraViewAngle = ModEditorGui.InputSliderFloat("Elevation Angle", CameraSettings.CameraViewAngle, 14f, 90f);

        ImGui.Separator();

        int tempCameraMode = CameraSettings.CameraMode;
        CameraSettings.CameraMode = ModEditorGui.InputCombo("Camera Mode", (new string[] { "Perspective", "Orthographic" }), CameraSettings.CameraMode);

        // On a mode switch the distance is reset: 13 for perspective, which lies in the 6–20
        // slider range, and 40 for orthographic, where no distance slider is shown.
        if(tempCameraMode != CameraSettings.CameraMode)
        {
            if(CameraSettings.CameraMode == 0)
            {
                CameraSettings.CameraDistance = 13f;
            }
            else
            {
                CameraSettings.CameraDistance = 40f;
            }
        }

        if (CameraSettings.CameraMode == 0)
        {
            CameraSettings.CameraFov = ModEditorGui.InputSliderFloat("Field of View", CameraSettings.CameraFov, 30f, 90f);
            CameraSettings.CameraDistance = ModEditorGui.InputSliderFloat("Distance", CameraSettings.CameraDistance, 6f, 20f);
        }
        else
        {
            CameraSettings.CameraSize = ModEditorGui.InputSliderFloat("View Size", CameraSettings.CameraSize, 4f, 10f);
        }

        ImGui.Separator();

        // These values match the field initializers of BoardModCameraSettings.
        if (ImGui.Button("Reset to default values"))
        {
            CameraSettings.CameraMode = 0;
            CameraSettings.CameraFov = 60f;
            CameraSettings.CameraViewAngle = 37.5f;
            CameraSettings.CameraDistance = 13f;
            CameraSettings.CameraSize = 5f;
        }

        // Runs after the inputs so the preview reflects this frame's edits.
        UpdatePreviewCamera();
        DrawCameraPreviewUI();
    }

    private void DrawMapDetailsUI()
    {
        ModEditorGui.Text("Name", m_mapDetails.mapName);
        ImGui.SameLine();
        if (ImGui.Button("\uf303"))
        {
            EditorPopupManager.AddPopup(new RenameModPopup($"Rename mod...", EditorSystem.Instance.CurrentMod.GetModPath()));
        }

        ModEditorGui.InputTextMultiline("Description", ref m_mapDetails.description, "", new(0, (ImGui.GetFontSize() * 6) + 8), true);

        ModEditorGui.InputObject("Preview Image", "previewImage", typeof(MapDetails), m_mapDetails.previewImage, m_mapDetails, AssetLocation.Internal | AssetLocation.External);

        ModEditorGui.HelpMarker("Set how many trophy chests should spawn at once. This can be overridden by the players' ruleset, so don't rely on it always being this value.\nValue must be between 1 and 8 inclusive.");
        // Out-of-range input is clamped, so 0 becomes 1 and 12 becomes 8.
        m_mapDetails.defaultGoalChestCount = Mathf.Clamp(ModEditorGui.InputInt("Trophy Chests", m_mapDetails.defaultGoalChestCount), 1, 8);

        ModEditorGui.HelpMarker("Should the weapons cache spawn on this board.\n\nPlayers can always use a ruleset to turn off the weapons cache even if your map supports it. However if your map doesn't support it, a ruleset can't turn it back on.");
        m_mapDetails.supportsWeaponCache = ModEditorGui.InputBool("Weapons Cache", m_mapDetails.supportsWeaponCache);

        ModEditorGui.HelpMarker("Set a custom position for the shuffle animation of the chests when the \"Fake Chests\" modifier is enabled.\nWithout a custom position set, the animation will play at a graveyard space.");
        m_mapDetails.useCustomChestShuffleLocation = ModEditorGui.InputBool("Custom Chest Shuffle Position", m_mapDetails.useCustomChestShuffleLocation);
        // The flag is not changed between here and the pop below, so the push and pop stay paired.
        if (!m_mapDetails.useCustomChestShuffleLocation)
        {
            ImGui.PushStyleColor(ImGuiCol.Text, ImGui.GetStyleColorVec4(ImGuiCol.TextDisabled));
        }
        ModEditorGui.HelpMarker("This position is in world space. See the gizmo in the scene view to help you.");
        ModEditorGui.InputVec3("Chest Shuffle Position", ref m_mapDetails.chestShuffleLocation);

        // The gizmo is drawn only when the custom position is in use, although the position stays
        // editable while greyed out.
        if (m_mapDetails.useCustomChestShuffleLocation)
        {
            DrawFakeChestsGizmo();
        }

        if (!m_mapDetails.useCustomChestShuffleLocation)
        {
            ImGui.PopStyleColor(1);
        }
    }

    private void DrawMapExtentsUI()
    {
        // Works on centre and size rather than the Rect's corner, so the user edits the middle of
        // the board.
        Rect rect = m_mapDetails.mapExtents;
        Vector2 centre = new Vector2(rect.x + 0.5f * rect.width, rect.y + 0.5f * rect.height);
        float sizeX = rect.width;
        float sizeZ = rect.height;

        ModEditorGui.InputBool("Use Custom Board Size", ref UseCustomBoardSize);

        if (!UseCustomBoardSize)
        {
            ImGui.PushStyleColor(ImGuiCol.Text, ImGui.GetStyleColorVec4(ImGuiCol.TextDisabled));
        }

        // The last argument disables the field while the board size is automatic.
        sizeX = ModEditorGui.InputFloat("Left/Right Size", sizeX, !UseCustomBoardSize);
        sizeX = Mathf.Clamp(sizeX, 0, 2000f);
        sizeZ = ModEditorGui.InputFloat("Forward/Backward Size", sizeZ, !UseCustomBoardSize);
        sizeZ = Mathf.Clamp(sizeZ, 0, 2000f);

        ModEditorGui.InputVec2("Map Centre", ref centre, !UseCustomBoardSize);

        float halfX = sizeX / 2f;
        float halfZ = sizeZ / 2f;
        // Keeps the whole rect inside ±1000 on each axis; with sizeX 40, halfX is 20 and centre.x
        // is limited to −980…980, while a size of 2000 pins it to 0.
        centre = new Vector2(Mathf.Clamp(centre.x, -1000f + halfX, 1000f - halfX), Mathf.Clamp(centre.y, -1000f + halfZ, 1000f - halfZ));

        if (!UseCustomBoardSize)
        {
            ImGui.PopStyleColor(1);
        }

        Rect newMapExtents = new Rect(centre.x - (0.5f * sizeX), centre.y - (0.5f * sizeZ), sizeX, sizeZ);

        // Written back on every draw, even while automatic; BoardMod.SaveModSpecificData
        // recomputes the extents on save when UseCustomBoardSize is false.
        m_mapDetails.mapExtents = newMapExtents;
        DrawMapExtentsGizmo();
    }

    private void DrawFakeChestsGizmo()
    {
        DebugDraw.Instance.SetMatrix(Matrix4x4.identity);
        DebugDraw.Instance.SetColor(new Color(177f / 255f, 107f / 255f, 54f / 255f));
        // Three chest-sized boxes 2 units apart along x, raised by half their 0.95 height so they
        // rest on the shuffle position.
        DebugDraw.Instance.DrawWireCube(m_mapDetails.chestShuffleLocation + new Vector3(-2f, 0.475f, 0f), new Vector3(1.4f, 0.95f, 1.1f), Matrix4x4.identity);
        DebugDraw.Instance.DrawWireCube(m_mapDetails.chestShuffleLocation + 0.475f * Vector3.up, new Vector3(1.4f, 0.95f, 1.1f), Matrix4x4.identity);
        DebugDraw.Instance.DrawWireCube(m_mapDetails.chestShuffleLocation + new Vector3(2f, 0.475f, 0f), new Vector3(1.4f, 0.95f, 1.1f), Matrix4x4.identity);
        DebugDraw.Instance.SetColor(EditorSystem.Instance.m_colliderColor);
        // Surrounding 7×1.5×4 box, also raised by half its height.
        DebugDraw.Instance.DrawWireCube(m_mapDetails.chestShuffleLocation + 0.75f * Vector3.up, new Vector3(7f, 1.5f, 4f), Matrix4x4.identity);
    }

    private void DrawMapExtentsGizmo()
    {
        Rect rect = m_mapDetails.mapExtents;

        // Rect.zero is what BoardMod.CalculateBoardSize returns for a board with no nodes, so no
        // gizmo is drawn then.
        if (rect != Rect.zero)
        {
            float height = 2f;

            Vector3 basePos = new Vector3(rect.center.x, height / 2, rect.center.y);

            DebugDraw.Instance.SetColor(EditorSystem.Instance.m_errorIconColor);

            // Three stacked boxes, each 2 high, centred at y = 1, 3 and 5, outline the extents
            // from the ground up to y = 6.
            DebugDraw.Instance.DrawWireCube(basePos, new Vector3(rect.width, height, rect.height), Matrix4x4.identity);
            DebugDraw.Instance.DrawWireCube(basePos + Vector3.up * height, new Vector3(rect.width, height, rect.height), Matrix4x4.identity);
            DebugDraw.Instance.DrawWireCube(basePos + Vector3.up * 2f * height, new Vector3(rect.width, height, rect.height), Matrix4x4.identity);
        }
    }

    /// <summary>
    /// Static, so every subscriber hears changes from whichever settings instance is drawn.
    /// </summary>
    public static event Action OnCustomSpacesUpdated;

    private string m_lastCustomSpaceString;
    private void DrawCustomSpaceSettings()
    {
        if(EditorSystem.Instance.State == EditorState.Editing)
        {
            // The first draw compares against null and so always raises the event once.
            if(JsonUtility.ToJson(CustomSpaceSettings) != m_lastCustomSpaceString)
            {
                OnCustomSpacesUpdated?.Invoke();
            }

            m_lastCustomSpaceString = JsonUtility.ToJson(CustomSpaceSettings);
        }

        // Edits made by this call are compared on the next draw, so the event fires one draw after
        // a change.
        ModEditorGui.DrawValue(CustomSpaceSettings, "CustomSpacePrefabs", typeof(BoardModCustomSpaceSettings), typeof(PummelPrefab[]));
    }
}
