/*
 * Holds the minigame-wide controller settings and per-player settings for a mod and draws the
 * editor inspector that edits them in place through ImGui. DrawInspectorUI is the entry point: it
 * draws the base settings, then the details, minigame, player and audio groups, then lighting and
 * screen effects, and each group's helper writes edited values straight back into
 * SimpleMinigameSettings, SimpleModPlayerSettings or the minigame definition. Changing the player
 * type rebuilds the control hints stored on the minigame definition. While the top-down camera
 * section is open, a preview camera is created, positioned from the camera settings and drawn with
 * gizmos.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ImGuiNET;
using System.Linq;
using ModSystem.Logic;
using ImGuiNodeEditor;
using Rewired;

/// <summary>
/// Settings and mod-set values for minigames created with a <see cref="MinigameMod"/>. 
/// These values are automatically serialized when editing/playing a <see cref="MinigameMod"/>.
/// </summary>
[System.Serializable]
public class MinigameModSettings : ModSettings
{
    /// <summary>
    /// Minigame-wide rules such as rounds, end conditions, player type and audio. Both settings
    /// objects are dereferenced without null checks throughout the inspector code, so they must be
    /// set before any drawing.
    /// </summary>
    public SimpleModControllerSettings SimpleMinigameSettings;
    /// <summary>
    /// Per-player movement, camera, combat, respawn, trigger and UI settings edited by
    /// DrawSimpleMinigamePlayerInspector.
    /// </summary>
    public SimpleModPlayerSettings SimpleModPlayerSettings;

    /// <summary>
    /// Metadata about the minigame such as the submitted name and description.
    /// </summary>
    private MinigameDefinition m_minigameDefinition;

    /// <summary>
    /// Cached transform of the first ModPlayerSpawn found in the scene, used as the Follow-mode
    /// preview target. Once set it is reused, so the scene is searched again only while it is null
    /// or the object has been destroyed, since Unity's overloaded null check treats a destroyed
    /// object as null.
    /// </summary>
    private Transform m_previewCameraTargetPlayerSpawn = null;

    //DO NOT USE: Only used to save the sellected player prefab for reference later in the editor.
    [NonSerialized] public PummelPrefab m_customMinigameController = null;
    /// <summary>
    /// NonSerialized keeps these editor-only references out of the saved settings.
    /// </summary>
    [NonSerialized] public PummelPrefab m_customMinigamePlayer = null;

    /// <summary>
    /// Constructor
    /// </summary>
    public MinigameModSettings()
    {
        // The parameterless constructor always builds both settings objects, so an instance made
        // this way is ready to draw.
        SimpleMinigameSettings = new SimpleModControllerSettings();
        SimpleModPlayerSettings = new SimpleModPlayerSettings();
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="mod">Parent mod which the settings belong to.</param>
    /// <param name="minigameDefinition">Minigame definition field of this settings class.</param>
    public MinigameModSettings(MinigameMod mod, MinigameDefinition minigameDefinition, bool onlyLoadBasics = false) : base(mod)
    {
        // The definition is stored by reference, so the description and preview image edits in
        // DrawMinigameDefinition, and the control hints from GenerateMinigameControls, change the
        // caller's object directly.
        m_minigameDefinition = minigameDefinition;

        // With onlyLoadBasics set, neither settings object is created here, so they remain null
        // until assigned some other way and the inspector methods cannot run on this instance.
        if (onlyLoadBasics == false)
        {
            SimpleMinigameSettings = new SimpleModControllerSettings();
            SimpleModPlayerSettings = new SimpleModPlayerSettings();
        }
    }

    /// <summary>
    /// Set a new minigame definition to these settings.
    /// </summary>
    /// <param name="minigameDefinition">The new minigame definition.</param>
    public void SetMinigameDefinition(MinigameDefinition minigameDefinition)
    {
        // Replaces the reference used by DrawMinigameDefinition and GenerateMinigameControls; the
        // old definition is no longer updated by this instance.
        m_minigameDefinition = minigameDefinition;
    }

    /// <summary>
    /// Called every frame the Camera tree node is open, so the preview follows edits immediately. A
    /// preview camera exists only for TopDown or TwinStick players while the editor is in the
    /// Editing state, and it is destroyed in every other case.
    /// </summary>
    private void UpdatePreviewCamera()
    {
        if((SimpleMinigameSettings.ChosenPlayerType == SimpleModPlayerType.TopDown || SimpleMinigameSettings.ChosenPlayerType == SimpleModPlayerType.TwinStick) && EditorSystem.Instance.State == EditorState.Editing) //If top-down and in edit mode (not editing the scene too)
        {
            CreatePreviewCamera();
        }
        else
        {
            DestroyPreviewCamera();
        }

        // The null check covers the destroy path above, where there is no camera to place or draw.
        if (m_modPreviewCamera != null)
        {
            m_modPreviewCamera.SetFov(70f);

            // Static and Follow All modes aim from the world origin, and only Follow mode moves
            // the target onto the player spawn.
            Vector3 targetPosition = Vector3.zero;

            if (SimpleModPlayerSettings.topDownCameraMode == SimpleModPlayerTopDownCameraMode.Follow)
            {
                if (m_previewCameraTargetPlayerSpawn == null)
                {
                    // FindObjectOfType scans the scene, so the result is cached and this search
                    // runs only while no spawn is cached.
                    var spawn = UnityEngine.Object.FindObjectOfType<ModPlayerSpawn>();
                    if (spawn != null)
                    {
                        m_previewCameraTargetPlayerSpawn = spawn.transform;
                    }
                }

                if (m_previewCameraTargetPlayerSpawn != null)
                {
                    // If no spawn exists the target stays at the origin, and only the height lift
                    // below is applied.
                    targetPosition += m_previewCameraTargetPlayerSpawn.position;
                }

                // Lifts the target 0.9 units above the spawn point, so with a spawn at (2, 0, 5)
                // the target becomes (2, 0.9, 5) before the camera offset is added.
                targetPosition += Vector3.up * 0.9f;
            }

            // The pitch comes straight from the view angle and yaw and roll stay zero, so an angle
            // of 90 looks straight down and 0 looks level along the Z axis.
            m_modPreviewCamera.transform.SetPositionAndRotation(targetPosition + SimpleModPlayerSettings.GetCameraPositionOffset(), Quaternion.Euler(SimpleModPlayerSettings.topDownCameraViewAngle, 0f, 0f));

            // In Follow All mode the preview also shows the area the camera may track, drawn from
            // the same rect that DrawFollowAllCameraBoundsUI writes; for the circle shape that
            // rect's width and height are equal.
            if (SimpleModPlayerSettings.topDownCameraMode == SimpleModPlayerTopDownCameraMode.FollowAll)
            {
                if (SimpleModPlayerSettings.topDownCameraFollowAllType == CameraFollowType.Square)
                {
                    m_modPreviewCamera.DrawAreaGizmo(SimpleModPlayerSettings.topDownCamerafollowAllAreaRect);
                }
                else if (SimpleModPlayerSettings.topDownCameraFollowAllType == CameraFollowType.Circle)
                {
                    m_modPreviewCamera.DrawCircleGizmo(SimpleModPlayerSettings.topDownCamerafollowAllAreaRect);
                }
            }

            m_modPreviewCamera.DrawFrustumGizmo();
        }
    }

    /// <summary>
    /// Calls the base inspector first and the lighting and screen effects section last, so the
    /// minigame groups sit between them. Each StartGroup is paired with an EndGroup whether or not
    /// the group is open, which keeps the group layout balanced.
    /// </summary>
    public override void DrawInspectorUI()
    {
        base.DrawInspectorUI();

        ModEditorGui.StartLabelAlign(this);

        // The cursor position is taken before the group starts, so the help button is placed
        // against the group header rather than wherever the group's content ends.
        Vector2 groupstart = ImGui.GetCursorPos();
        if(ModEditorGui.StartGroup("Minigame Details", "Information about the minigame. Displayed to players on the loading screen."))
        {
            DrawMinigameDefinition();
        }
        ModEditorGui.EndGroup();
        ModEditorGui.DrawWikiURLButton("https://workshop.wiki.example/wiki/Mod_Settings#Minigame_Mod_Settings", groupstart, "##MinigameDetails", 52f);

        if(ModEditorGui.StartGroup("Minigame Settings", "High-level settings for how the minigame is played and other general options relating to the minigame."))
        {
            ControllerSettings();
        }
        ModEditorGui.EndGroup();

        if(ModEditorGui.StartGroup("Player Settings", "Settings for each player character in the minigame."))
        {
            PlayerSettings();
        }
        ModEditorGui.EndGroup();

        if(ModEditorGui.StartGroup("Music & Ambient Sound", "Set the background tracks that will play throughout the minigame."))
        {
            // InputObject receives the owning settings object and the member name rather than a
            // return value, so the chosen asset is written onto SimpleMinigameSettings by name.
            ModEditorGui.InputObject("Music", "Music", typeof(SimpleModControllerSettings), SimpleMinigameSettings.Music, SimpleMinigameSettings, AssetLocation.Internal | AssetLocation.External);
            ImGui.Indent(16f);
            // Volumes are kept within 0 to 1 by the slider range rather than by a separate clamp.
            SimpleMinigameSettings.MusicVolume = ModEditorGui.InputSliderFloat("Music Volume", SimpleMinigameSettings.MusicVolume, 0.0f, 1.0f);
            ImGui.Unindent(16f);
            ModEditorGui.InputObject("Ambience", "Ambience", typeof(SimpleModControllerSettings), SimpleMinigameSettings.Ambience, SimpleMinigameSettings, AssetLocation.Internal | AssetLocation.External);
            ImGui.Indent(16f);
            SimpleMinigameSettings.AmbienceVolume = ModEditorGui.InputSliderFloat("Ambience Volume", SimpleMinigameSettings.AmbienceVolume, 0.0f, 1.0f);
            ImGui.Unindent(16f);
        }
        ModEditorGui.EndGroup();

        DrawLightingAndScreenEffectsUI();
    }

    /// <summary>
    /// Every numeric field is clamped straight after its input, so typed values outside the range
    /// are corrected on the same frame and never stay in the settings.
    /// </summary>
    private void ControllerSettings()
    {
        SimpleMinigameSettings.NumberOfRounds = ModEditorGui.InputInt("Rounds", SimpleMinigameSettings.NumberOfRounds);
        // Keeps rounds between 1 and 20; typing 0 stores 1 and typing 50 stores 20.
        SimpleMinigameSettings.NumberOfRounds = Mathf.Clamp(SimpleMinigameSettings.NumberOfRounds, 1, 20);
        // End conditions are a flags value, so several can be active together and each enabled
        // flag shows its own parameter below.
        SimpleMinigameSettings.EndConditions = (SimpleMinigameEndCondition)ModEditorGui.InputFlags("End Conditions", typeof(SimpleMinigameEndCondition), (int)SimpleMinigameSettings.EndConditions);
        // With no end condition flags set, no sub-fields are drawn and no indent is pushed, so
        // Indent and Unindent stay paired.
        if(SimpleMinigameSettings.EndConditions != 0)
        {
            ImGui.Indent(16f);
            if (SimpleMinigameSettings.EndConditions.HasFlag(SimpleMinigameEndCondition.ObtainPoints))
            {
                SimpleMinigameSettings.PointsToWin = ModEditorGui.InputInt("Points to win", SimpleMinigameSettings.PointsToWin);
                // Points to win are kept between 1 and 1,000,000.
                SimpleMinigameSettings.PointsToWin = Mathf.Clamp(SimpleMinigameSettings.PointsToWin, 1, 1000000);
            }

            if (SimpleMinigameSettings.EndConditions.HasFlag(SimpleMinigameEndCondition.Timer))
            {
                SimpleMinigameSettings.RoundDuration = ModEditorGui.InputFloat("Round Duration (s)", SimpleMinigameSettings.RoundDuration);
                // Round duration is kept between 5 and 1200 seconds, so a timed round lasts at
                // most 20 minutes.
                SimpleMinigameSettings.RoundDuration = Mathf.Clamp(SimpleMinigameSettings.RoundDuration, 5.0f, 1200.0f);
            }

            if (SimpleMinigameSettings.EndConditions.HasFlag(SimpleMinigameEndCondition.RemainingPlayersAlive))
            {
                SimpleMinigameSettings.MinPlayersAlive = ModEditorGui.InputInt("Players Alive", SimpleMinigameSettings.MinPlayersAlive);
                // The alive-player threshold is kept between 1 and 7.
                SimpleMinigameSettings.MinPlayersAlive = Mathf.Clamp(SimpleMinigameSettings.MinPlayersAlive, 1, 7);
            }
            ImGui.Unindent(16f);
        }
        // The placement condition is a single enum choice, unlike the end condition flags.
        SimpleMinigameSettings.PlacementCondition = (SimpleMinigamePlacementCondition)ModEditorGui.InputEnum("Placement Condition", typeof(SimpleMinigamePlacementCondition), (int)SimpleMinigameSettings.PlacementCondition);

        ModEditorGui.HelpMarker("Should each player's score value be displayed at the bottom of the screen next to their portrait?\nIf scores are hidden, you can still give points to players and use their score for deciding the winner, players just won't be able to see their points in the UI.");
        SimpleMinigameSettings.ShowPlayerScore = ModEditorGui.InputBool("Show Score in UI", SimpleMinigameSettings.ShowPlayerScore);
        // The team score option is shown only while scores are visible; its stored value is kept
        // when scores are hidden.
        if(SimpleMinigameSettings.ShowPlayerScore)
        {
            ImGui.Indent(16f);
            ModEditorGui.HelpMarker("If players are using the Teams gamemode, this setting will hide each player's individual score and only show the combined score of the team.\nLeave this disabled to show both individual player scores and combined team scores.\n\nThis setting does nothing in Solo mode.");
            SimpleMinigameSettings.OnlyShowCombinedTeamScoreInTeams = ModEditorGui.InputBool("(Teams) Hide Player Scores", SimpleMinigameSettings.OnlyShowCombinedTeamScoreInTeams);
            ImGui.Unindent(16f);
        }
    }

    private void PlayerSettings()
    {
        // Stores the type before any edit, so the comparison further down can tell whether the
        // player type changed this frame.
        SimpleModPlayerType lastPlayerType = SimpleMinigameSettings.ChosenPlayerType;

        // Passing the type through Mathf.Min collapses every type whose integer value is 1 or more
        // onto index 1, so TopDown and TwinStick share one entry in the two-option combo.
        int chosenIndex = ModEditorGui.InputEnum("Player Type", typeof(ModSettingsPlayerType), Mathf.Min((int)SimpleMinigameSettings.ChosenPlayerType, 1));
        // Index 0 always selects ThirdPerson. Index 1 keeps TwinStick if it is already chosen and
        // otherwise sets TopDown, so choosing the same entry again does not reset the twin-stick
        // setting.
        if (chosenIndex == 0)
        {
            SimpleMinigameSettings.ChosenPlayerType = SimpleModPlayerType.ThirdPerson;
        }
        else if(SimpleMinigameSettings.ChosenPlayerType != SimpleModPlayerType.TwinStick)
        {
            SimpleMinigameSettings.ChosenPlayerType = SimpleModPlayerType.TopDown;
        }

        // Control hints depend on the player type, so they are rebuilt only when the type actually
        // changes rather than every frame.
        if(lastPlayerType != SimpleMinigameSettings.ChosenPlayerType)
        {
            Debug.Log("<color=green>Changed player type, regenerating controls to display on load screen.</color>");
            GenerateMinigameControls();
        }

        ImGui.Separator();

        ImGui.Indent(16f);
        DrawSimpleMinigamePlayerInspector();
        ImGui.Unindent(16f);
    }

    /// <summary>
    /// Draws one collapsible tree node for each player feature. Every opened node pushes an indent
    /// and calls TreePop and Unindent at its end, so an early return inside a node would leave the
    /// ImGui tree and indent stacks unbalanced.
    /// </summary>
    private void DrawSimpleMinigamePlayerInspector()
    {
        if (ImGui.TreeNodeEx("Movement"))
        {
            ImGui.Indent(16f);
            ModEditorGui.HelpMarker("How fast the player moves. (Units/s) \nDefault: 6");
            SimpleModPlayerSettings.movementSpeed = ModEditorGui.InputFloat("Movement Speed", SimpleModPlayerSettings.movementSpeed);
            // Speed, acceleration and mid-air acceleration are limited to 0 to 1000, while
            // deceleration below allows up to 10000.
            SimpleModPlayerSettings.movementSpeed = Mathf.Clamp(SimpleModPlayerSettings.movementSpeed, 0.0f, 1000.0f);

            ModEditorGui.HelpMarker("How quickly the player accelerates to their movement speed. (Units/s^2) \nDefault: 50");
            SimpleModPlayerSettings.movementAcceleration = ModEditorGui.InputFloat("Acceleration", SimpleModPlayerSettings.movementAcceleration);
            SimpleModPlayerSettings.movementAcceleration = Mathf.Clamp(SimpleModPlayerSettings.movementAcceleration, 0.0f, 1000.0f);

            ModEditorGui.HelpMarker("How quickly the player decelerates to be stationary. (Units/s^2) \nDefault: 50");
            SimpleModPlayerSettings.movementDecelaration = ModEditorGui.InputFloat("Deceleration", SimpleModPlayerSettings.movementDecelaration);
            SimpleModPlayerSettings.movementDecelaration = Mathf.Clamp(SimpleModPlayerSettings.movementDecelaration, 0.0f, 10000.0f);

            ModEditorGui.HelpMarker("How quickly the player accelerates to their movement speed while airborne. (Units/s^2) \nDefault: 8");
            SimpleModPlayerSettings.midAirMovementAcceleration = ModEditorGui.InputFloat("Mid-air Acceleration", SimpleModPlayerSettings.midAirMovementAcceleration);
            SimpleModPlayerSettings.midAirMovementAcceleration = Mathf.Clamp(SimpleModPlayerSettings.midAirMovementAcceleration, 0.0f, 1000.0f);

            ModEditorGui.HelpMarker("Multiplier affecting the player's gravity. \nDefault: 1");
            // Gravity is stored at 25 times the displayed scale, so a stored value of 25 shows 1.0
            // and the slider range of -4 to 4 covers stored values from -100 to 100.
            float gravity = SimpleModPlayerSettings.playerGravity / 25.0f;
            gravity = ModEditorGui.InputSliderFloat("Gravity Scale", gravity, -4.0f, 4.0f);
            SimpleModPlayerSettings.playerGravity = gravity * 25.0f;

            ModEditorGui.HelpMarker("How tall a step can be for the player to automatically walk up it. \nSteps taller than this hight cannot be walked up and must be jumped up.\nDefault: 0.5");
            // Step height stays between 0 and 1.75 through the slider range.
            SimpleModPlayerSettings.stepOffset = ModEditorGui.InputSliderFloat("Max Step Height", SimpleModPlayerSettings.stepOffset, 0.0f, 1.75f);

            SimpleModPlayerSettings.canJump = ModEditorGui.InputBool("Can Jump", SimpleModPlayerSettings.canJump);
            if (SimpleModPlayerSettings.canJump)
            {
                ModEditorGui.HelpMarker("The strength of the player's jump.\nDefault: 7");
                SimpleModPlayerSettings.jumpSpeed = ModEditorGui.InputFloat("Jump Speed", SimpleModPlayerSettings.jumpSpeed);//The height with no additional jumps
                SimpleModPlayerSettings.jumpSpeed = Mathf.Clamp(SimpleModPlayerSettings.jumpSpeed, 0.0f, 1000.0f);

                // The field shows extra jumps, so a stored jumpCount of 3 is displayed as 2
                // mid-air jumps.
                int jumpsOffset = SimpleModPlayerSettings.jumpCount - 1;
                ModEditorGui.HelpMarker("How many times the player can jump while aireborne.");
                jumpsOffset = ModEditorGui.InputInt("Mid-air Jumps", jumpsOffset);
                // Negative input clamps to 0 extra jumps, giving a stored jumpCount of 1; entering
                // 5 stores 6.
                SimpleModPlayerSettings.jumpCount = Mathf.Clamp(jumpsOffset, 0, 1000) + 1;//0 extras means 1 jump, 1 extra means 2 total jumps...
            }

            // The twin-stick checkbox converts between the two top-down types. The result is
            // checked again below, so toggling it moves the Camera section between TopDown and
            // TwinStick without hiding it.
            if (SimpleMinigameSettings.ChosenPlayerType == SimpleModPlayerType.TwinStick || SimpleMinigameSettings.ChosenPlayerType == SimpleModPlayerType.TopDown)
            {
                ModEditorGui.HelpMarker("Twinstick controls allow one input to move the player, while another other controls which way they are facing. With this off, the player will always face the direction they are moving.");
                bool useTwinStickControlScheme = ModEditorGui.InputBool("Twinstick Controls", SimpleMinigameSettings.ChosenPlayerType == SimpleModPlayerType.TwinStick);
                if (useTwinStickControlScheme)
                {
                    SimpleMinigameSettings.ChosenPlayerType = SimpleModPlayerType.TwinStick;
                }
                else
                {
                    SimpleMinigameSettings.ChosenPlayerType = SimpleModPlayerType.TopDown;
                }
            }

            ImGui.TreePop();
            ImGui.Unindent(16f);
        }

        // Only top-down players use the camera settings. Third-person players get Static mode
        // forced every frame, so no Follow or Follow All mode survives a switch to ThirdPerson.
        if (SimpleMinigameSettings.ChosenPlayerType == SimpleModPlayerType.TopDown || SimpleMinigameSettings.ChosenPlayerType == SimpleModPlayerType.TwinStick)
        {
            if (ImGui.TreeNodeEx("Camera"))
            {
                ImGui.Indent(16f);
                ModEditorGui.HelpMarker("The type of top-down camera to use.\nStatic: Remains stationary and doesn't move for the entire game.\nFollow: Each player has their own individual camera that follows them around the scene.\nFollow All: Similar to static, where a single cmaera is used, however this camera will move to follow all players on-screen within an area.");

                string[] cameraModeOptions = new string[3] { "Static", "Follow", "Follow All" };
                // The combo index is cast straight to the camera mode enum, so the order of the
                // options array must match the enum's integer values.
                SimpleModPlayerSettings.topDownCameraMode = (SimpleModPlayerTopDownCameraMode)ModEditorGui.InputCombo("Camera Mode", cameraModeOptions, (int)SimpleModPlayerSettings.topDownCameraMode);

                SimpleModPlayerSettings.topDownCameraDistance = ModEditorGui.InputSliderFloat("Camera Distance", SimpleModPlayerSettings.topDownCameraDistance, 1.0f, 40.0f);
                SimpleModPlayerSettings.topDownCameraViewAngle = ModEditorGui.InputSliderFloat("View Angle", SimpleModPlayerSettings.topDownCameraViewAngle, 0.0f, 90.0f);
                ModEditorGui.HelpMarker("A constant offset to apply to the camera's position.");
                // The offset is edited in place by reference and goes into the preview position
                // through GetCameraPositionOffset.
                ModEditorGui.InputVec3("Position Offset", ref SimpleModPlayerSettings.topDownCameraPositionOffset);

                if (SimpleModPlayerSettings.topDownCameraMode == SimpleModPlayerTopDownCameraMode.FollowAll)
                {
                    // Area bounds are edited only in Follow All mode, but the stored rect is kept
                    // when another mode is chosen.
                    DrawFollowAllCameraBoundsUI();
                }

                // The preview is updated after all camera fields have been edited, so it reflects
                // this frame's values.
                UpdatePreviewCamera();
                DrawCameraPreviewUI(6);
                ImGui.TreePop();
                ImGui.Unindent(16f);
            }
        }
        else
        {
            SimpleModPlayerSettings.topDownCameraMode = SimpleModPlayerTopDownCameraMode.Static;
        }

        //So punchings not dealt with ability but its still a fundamental fighting game feature so dealt with here
        if (ImGui.TreeNodeEx("Punching"))
        {
            // The cooldown has a floor of 0.1 seconds, and damage may be negative down to -1000.
            ImGui.Indent(16f);
            SimpleModPlayerSettings.canPunch = ModEditorGui.InputBool("Can Punch", SimpleModPlayerSettings.canPunch);
            if (SimpleModPlayerSettings.canPunch)
            {
                ImGui.Indent(16f);
                SimpleModPlayerSettings.punchRechargeSpeed = ModEditorGui.InputFloat("Cooldown (s)", SimpleModPlayerSettings.punchRechargeSpeed);
                SimpleModPlayerSettings.punchRechargeSpeed = Mathf.Clamp(SimpleModPlayerSettings.punchRechargeSpeed, 0.1f, 1000.0f);

                SimpleModPlayerSettings.punchDamage = ModEditorGui.InputInt("Damage", SimpleModPlayerSettings.punchDamage);
                SimpleModPlayerSettings.punchDamage = Mathf.Clamp(SimpleModPlayerSettings.punchDamage, -1000, 1000);

                SimpleModPlayerSettings.punchStunsTarget = ModEditorGui.InputBool("Punch Stuns Target", SimpleModPlayerSettings.punchStunsTarget);
                if (SimpleModPlayerSettings.punchStunsTarget)
                {
                    ImGui.Indent(16f);
                    SimpleModPlayerSettings.punchStunDuration = ModEditorGui.InputFloat("Punch Stun Duration (s)", SimpleModPlayerSettings.punchStunDuration);
                    // The stun duration has the same 0.1 second floor as the cooldown, so an
                    // enabled stun always lasts at least that long.
                    SimpleModPlayerSettings.punchStunDuration = Mathf.Clamp(SimpleModPlayerSettings.punchStunDuration, 0.1f, 1000.0f);
                    ImGui.Unindent(16f);
                }

                ImGui.Unindent(16f);
            }
            ImGui.TreePop();
            ImGui.Unindent(16f);
        }

        if (ImGui.TreeNodeEx("Stuns"))
        {
            ImGui.Indent(16f);
            ModEditorGui.HelpMarker("How long since the player was cleared of stun before they can be stunned again.\nGood for allowing players to escape being continuously stunned.");
            SimpleModPlayerSettings.stunImmunityLength = ModEditorGui.InputFloat("Immunity duration", SimpleModPlayerSettings.stunImmunityLength);
            // Stun immunity is kept between 0 and 1000 seconds; 0 lets a player be stunned again
            // as soon as the previous stun clears.
            SimpleModPlayerSettings.stunImmunityLength = Mathf.Clamp(SimpleModPlayerSettings.stunImmunityLength, 0f, 1000f);
            ImGui.TreePop();
            ImGui.Unindent(16f);
        }

        if (ImGui.TreeNodeEx("Respawning"))
        {
            ImGui.Indent(16f);
            SimpleModPlayerSettings.respawnEnabled = ModEditorGui.InputBool("Can Respawn", SimpleModPlayerSettings.respawnEnabled);
            // Respawn time and invulnerability are edited only while respawning is enabled, but
            // their stored values are kept when it is disabled.
            if (SimpleModPlayerSettings.respawnEnabled)
            {
                SimpleModPlayerSettings.respawnTime = ModEditorGui.InputFloat("Respawn Time (s)", SimpleModPlayerSettings.respawnTime);
                SimpleModPlayerSettings.respawnTime = Mathf.Clamp(SimpleModPlayerSettings.respawnTime, 0f, 1000f);

                ModEditorGui.HelpMarker("Make the player immune to all damage for some time after respawning.");
                SimpleModPlayerSettings.respawnInvulnerableTime = ModEditorGui.InputFloat("Invulnerable Time (s)", SimpleModPlayerSettings.respawnInvulnerableTime);
                SimpleModPlayerSettings.respawnInvulnerableTime = Mathf.Clamp(SimpleModPlayerSettings.respawnInvulnerableTime, 0f, 1000f);
            }
            ImGui.TreePop();
            ImGui.Unindent(16f);
        }

        if (ImGui.TreeNodeEx("Event Triggers"))
        {
            ImGui.Indent(16f);
            if (ImGui.CollapsingHeader("On Weapon Hit", ImGuiTreeNodeFlags.Framed | ImGuiTreeNodeFlags.DefaultOpen))
            {
                ImGui.Indent(16f);
                // A ref argument must be a variable of the exact parameter type, so the derived
                // trigger field is copied into a ModLogicTrigger local, edited, then cast back to
                // WeaponHitTrigger. The cast succeeds only while the edited object still has that
                // type.
                ModLogicTrigger actionTrigger = SimpleModPlayerSettings.weaponHitTrigger;
                ModEditorGui.InputModLogicTrigger("On Weapon Hit", ref actionTrigger, "Hit Player", "Source Player");
                SimpleModPlayerSettings.weaponHitTrigger = (WeaponHitTrigger)actionTrigger;
                ImGui.Unindent(16f);
            }

            if (ImGui.CollapsingHeader("On Tick", ImGuiTreeNodeFlags.Framed | ImGuiTreeNodeFlags.DefaultOpen))
            {
                ImGui.Indent(16f);
                ModLogicTrigger actionTrigger = SimpleModPlayerSettings.tickTrigger;
                // Tick, respawn, round start and round end triggers pass true and
                // ModActionTargets.Receiver as extra options, which the weapon hit and death
                // triggers leave at their defaults.
                ModEditorGui.InputModLogicTrigger("On Tick", ref actionTrigger, "Player", "Source", true, ModActionTargets.Receiver);
                // As with the weapon hit trigger, the result is cast back to TimerTrigger before
                // it is stored.
                SimpleModPlayerSettings.tickTrigger = (TimerTrigger)actionTrigger;
                ImGui.Unindent(16f);
            }

            if (ImGui.CollapsingHeader("On Death", ImGuiTreeNodeFlags.Framed | ImGuiTreeNodeFlags.DefaultOpen))
            {
                ImGui.Indent(16f);
                ModLogicTrigger actionTrigger = SimpleModPlayerSettings.onDeathTrigger;
                ModEditorGui.InputModLogicTrigger("On Death", ref actionTrigger, "Dying Player", "Damage Source");
                // The death, respawn, round start and round end fields are assigned without a
                // cast, so the edited trigger is stored with the base type.
                SimpleModPlayerSettings.onDeathTrigger = actionTrigger;
                ImGui.Unindent(16f);
            }

            if (ImGui.CollapsingHeader("On Respawn", ImGuiTreeNodeFlags.Framed | ImGuiTreeNodeFlags.DefaultOpen))
            {
                ImGui.Indent(16f);
                ModEditorGui.HelpMarker("Fired each time the player is respawned after death. Not fired on the initial player spawn in each round.");
                ModLogicTrigger actionTrigger = SimpleModPlayerSettings.onRespawnTrigger;
                ModEditorGui.InputModLogicTrigger("On Respawn", ref actionTrigger, "Player", "Source", true, ModActionTargets.Receiver);
                SimpleModPlayerSettings.onRespawnTrigger = actionTrigger;
                ImGui.Unindent(16f);
            }

            if (ImGui.CollapsingHeader("On Round Start", ImGuiTreeNodeFlags.Framed | ImGuiTreeNodeFlags.DefaultOpen))
            {
                ImGui.Indent(16f);
                ModEditorGui.HelpMarker("Fired once when the player is first spawned at the start of each round.");
                ModLogicTrigger actionTrigger = SimpleModPlayerSettings.onFirstSpawnTrigger;
                ModEditorGui.InputModLogicTrigger("On Round Start", ref actionTrigger, "Player", "Source", true, ModActionTargets.Receiver);
                SimpleModPlayerSettings.onFirstSpawnTrigger = actionTrigger;
                ImGui.Unindent(16f);
            }

            if (ImGui.CollapsingHeader("On Round End", ImGuiTreeNodeFlags.Framed | ImGuiTreeNodeFlags.DefaultOpen))
            {
                ImGui.Indent(16f);
                ModEditorGui.HelpMarker("Fired once at the end of each round, before the new round starts.");
                ModLogicTrigger actionTrigger = SimpleModPlayerSettings.onRoundEndTrigger;
                ModEditorGui.InputModLogicTrigger("On Round End", ref actionTrigger, "Player", "Source", true, ModActionTargets.Receiver);
                SimpleModPlayerSettings.onRoundEndTrigger = actionTrigger;
                ImGui.Unindent(16f);
            }

            ImGui.TreePop();
            ImGui.Unindent(16f);
        }

        if (ImGui.TreeNodeEx("Health"))
        {
            ImGui.Indent(16f);
            SimpleModPlayerSettings.useHealth = ModEditorGui.InputBool("Use Health", SimpleModPlayerSettings.useHealth);
            if (SimpleModPlayerSettings.useHealth)
            {
                ImGui.Indent(16f);
                ModEditorGui.HelpMarker("Display a health bar above the players' heads in the scene. \nHealth is always displayed in the UI regardless of this setting.");
                SimpleModPlayerSettings.showHealthBar = ModEditorGui.InputBool("Show Health Bar", SimpleModPlayerSettings.showHealthBar);
                SimpleModPlayerSettings.health = ModEditorGui.InputInt("Health Points", SimpleModPlayerSettings.health);
                // Health points are kept between 1 and 1000.
                SimpleModPlayerSettings.health = Mathf.Clamp(SimpleModPlayerSettings.health, 1, 1000);
                ImGui.Unindent(16f);
            }
            ImGui.TreePop();
            ImGui.Unindent(16f);
        }

        if (ImGui.TreeNodeEx("Name Tags"))
        {
            ImGui.Indent(16f);
            ModEditorGui.HelpMarker("Whether or not to display each player's name tag above their head.\n\nNOTE: You should strongly consider leaving this enabled unless your minigame needs to hide nametags for gameplay purposes.");
            SimpleModPlayerSettings.showNameTags = ModEditorGui.InputBool("Show Name Tags", SimpleModPlayerSettings.showNameTags);

            if (SimpleModPlayerSettings.showNameTags)
            {
                ImGui.Indent(16f);
                ModEditorGui.HelpMarker("- Screen Space: Names appear at a fixed size on-screen above everything else. Good for top-down minigames.\n\n- World Space: Names appear in the world at the correct size based on their distance to the camera. Names are still drawn over everything else in the scene. Good for third person minigames where each player should know where others are by their nametags.\n\n- True World Space: The same as World Space however names are covered by objects in the scene. Good for third person minigames where players should not know where others are by their nametags.");
                string[] options = new string[3] { "Screen Space ", "World Space", "True World Space" };
                // The stored enum is one higher than the combo index. A stored value of 1 shows
                // the first option, and any stored value outside 1 to 3 is clamped onto the
                // nearest option.
                int currentSelected = (int)SimpleModPlayerSettings.nameTagType - 1;
                currentSelected = Mathf.Clamp(currentSelected, 0, 2);

                int newSelected = ModEditorGui.InputCombo("Name Tag Type", options, currentSelected);
                // Adding 1 back keeps stored name tag types within 1 to 3, so the enum member with
                // value 0 can never be chosen from here.
                SimpleModPlayerSettings.nameTagType = (UIPlayerNameTagType)(newSelected + 1);
                ImGui.Unindent(16f);
            }

            ImGui.TreePop();
            ImGui.Unindent(16f);
        }
    }

    /// <summary>
    /// Edits the Follow All area as a centre and size, then converts it back into the stored Rect
    /// whose x and y are its minimum corner. For example, a rect at (-10, -20) of size 40 by 60 is
    /// shown with a centre of (10, 10).
    /// </summary>
    private void DrawFollowAllCameraBoundsUI()
    {
        Rect bounds = SimpleModPlayerSettings.topDownCamerafollowAllAreaRect;
        Vector2 bounds_centre = new Vector2(bounds.x + 0.5f * bounds.width, bounds.y + 0.5f * bounds.height); //the centre of the desired max camera follow rectangle bounds
        float objWidth = bounds.width;      //the total width of the desired max camera follow rectangle area
        float objHeight = bounds.height;    //the total height of the desired max camera follow rectangle area

        // The shape is chosen first, so the size fields below match the new shape on the same
        // frame.
        SimpleModPlayerSettings.topDownCameraFollowAllType = (CameraFollowType)ModEditorGui.InputEnum("Follow Area Shape", typeof(CameraFollowType), (int)SimpleModPlayerSettings.topDownCameraFollowAllType);

        ImGui.Indent(16f);
        if (SimpleModPlayerSettings.topDownCameraFollowAllType == CameraFollowType.Square)
        {
            objWidth = ModEditorGui.InputFloat("Left/Right Size", objWidth);
            objWidth = Mathf.Clamp(objWidth, 0f, 2000f);
            objHeight = ModEditorGui.InputFloat("Forward/Backward Size", objHeight);
            objHeight = Mathf.Clamp(objHeight, 0f, 2000f);
            // The move distance limits are edited in place by reference and are not clamped here.
            ModEditorGui.InputFloat("Max X Move Distance", ref SimpleModPlayerSettings.maxXMoveDist);
            ModEditorGui.InputFloat("Max Z Move Distance", ref SimpleModPlayerSettings.maxZMoveDist);
            ModEditorGui.InputVec2("Centre", ref bounds_centre);
        }
        else if(SimpleModPlayerSettings.topDownCameraFollowAllType == CameraFollowType.Circle)
        {
            objWidth = ModEditorGui.InputFloat("Circle Diameter", objWidth);
            objWidth = Mathf.Clamp(objWidth, 0f, 2000f);
            // A circle keeps width and height equal, so the stored rect is always square for this
            // shape and its width is the diameter.
            objHeight = objWidth;
            ModEditorGui.InputFloat("Max Move Distance", ref SimpleModPlayerSettings.sphereMaxMoveDist);
            ModEditorGui.InputVec2("Circle Centre", ref bounds_centre);
        }
        ImGui.Unindent(16f);

        //Clamp centre to so the area isnt off the map
        float halfWidth = objWidth / 2f;
        // Clamps the centre so the whole area stays within -1000 to 1000 on each axis. With a
        // width of 100, a centre x of 980 becomes 950, giving a rect from 900 to 1000; a width of
        // 2000 allows a centre of only 0.
        float halfHeight = objHeight / 2f;
        bounds_centre = new Vector2(Mathf.Clamp(bounds_centre.x, -1000f + halfWidth, 1000f - halfWidth), Mathf.Clamp(bounds_centre.y, -1000f + halfHeight, 1000f - halfHeight));

        //Put centre as (x, y) into Rect
        Rect area_rect = new Rect(bounds_centre.x - 0.5f * objWidth, bounds_centre.y - 0.5f * objHeight, objWidth, objHeight);
        // The rect is written back every frame the section is drawn, so the stored area always
        // meets the clamp.
        SimpleModPlayerSettings.topDownCamerafollowAllAreaRect = area_rect;
    }

    /// <summary>
    /// Draws a removable header for each action plus an Add button, and returns the array because
    /// removing or adding builds a new array. Callers must store the returned value, since the
    /// array passed in is not resized.
    /// </summary>
    private ModAction[] ShowActions(string stringID, ModAction[] actions)
    {
        // Pushing the caller's ID and each index gives every action's widgets unique ImGui IDs,
        // even when several lists share labels.
        ImGui.PushID(stringID);

        // The index is advanced only when the current action is kept. After a removal the next
        // action has shifted into the same index, so it is still drawn on this frame.
        for (int i = 0; i < actions.Length; )
        {
            ImGui.PushID(i);
            bool open = true;
            if (ImGui.CloseableCollapsingHeader(string.Format("Action {0}", i), ref open, ImGuiTreeNodeFlags.None))
            {
                // The element is edited in place through ref actions[i], so changes reach the same
                // array that is returned.
                ModEditorGui.InputModAction("Action", ref actions[i]);
            }

            if (!open)
            {
                var list = new List<ModAction>(actions);
                list.RemoveAt(i);
                actions = list.ToArray();
            }
            else
            {
                i++;
            }

            ImGui.PopID();
        }

        float width = ImGui.GetWindowContentRegionWidth();
        // A width of 0 for the height lets ImGui choose the default button height, while the width
        // fills the content region.
        if (ImGui.Button("Add Action", new Vector2(width, 0)))
        {
            var list = new List<ModAction>(actions);
            list.Add(new ModAction());
            actions = list.ToArray();
        }

        ImGui.PopID();

        return actions;
    }

    /// <summary>
    /// Requires a non-null definition, since its name, description and screenshot are read and
    /// edited directly.
    /// </summary>
    private void DrawMinigameDefinition()
    {
        ModEditorGui.Text("Name", m_minigameDefinition.minigameName);
        ImGui.SameLine(0);
        if (ImGui.Button("\uF303"))
        {
            // Renaming goes through a popup for the mod that is currently open in the editor, not
            // through a text field here, so the name is shown read-only.
            EditorPopupManager.AddPopup(new RenameModPopup("Rename mod...", EditorSystem.Instance.CurrentMod.GetModPath()));
        }

        // The description box is six font lines tall plus 8 pixels of padding.
        ModEditorGui.InputTextMultiline("Description", ref m_minigameDefinition.description, "", new Vector2(0.0f, ImGui.GetFontSize() * 6.0f + 8.0f));

        // As with the audio fields, the chosen texture is written onto the definition through the
        // screenshotTexture member name.
        ModEditorGui.InputObject("Preview Image", "screenshotTexture", typeof(MinigameDefinition), m_minigameDefinition.screenshotTexture, m_minigameDefinition, AssetLocation.Internal | AssetLocation.External);
    }


    /// <summary>
    /// Called from PlayerSettings when the player type changes. Keyboard and controller hints are
    /// set to the same array instance, so a later change to an element of one also shows in the
    /// other.
    /// </summary>
    public void GenerateMinigameControls()
    {
        m_minigameDefinition.inputHelp.keyboard = GetInputDetails();
        m_minigameDefinition.inputHelp.controller = m_minigameDefinition.inputHelp.keyboard;
    }

    /// <summary>
    /// Builds the list in display order: jump if enabled, then four movement directions matching
    /// the player type, then aim, the shoot or punch action, and drop item last.
    /// </summary>
    private InputDetails[] GetInputDetails()
    {
        var inputList = new List<InputDetails>();

        if (this.SimpleModPlayerSettings.canJump)
        {
            inputList.Add(new InputDetails(InputActions.Accept, InputActions.Accept, "Jump"));
        }

        // ThirdPerson and TwinStick both get a mouse aim entry, while plain TopDown players face
        // their movement direction and get none.
        if (SimpleMinigameSettings.ChosenPlayerType == SimpleModPlayerType.ThirdPerson)
        {
            inputList.Add(new InputDetails(InputActions.Vertical, "Walk Forward", true, Pole.Positive));
            inputList.Add(new InputDetails(InputActions.Horizontal, "Strafe Left", true, Pole.Negative));
            inputList.Add(new InputDetails(InputActions.Vertical, "Walk Backward", true, Pole.Negative));
            inputList.Add(new InputDetails(InputActions.Horizontal, "Strafe Right", true, Pole.Positive));
            inputList.Add(new InputDetails(InputActions.MouseMoveDummyAction, InputActions.LookHorizontal, "Aim", true, Pole.Positive, ControllerType.Mouse));
        }
        else if(SimpleMinigameSettings.ChosenPlayerType == SimpleModPlayerType.TopDown || SimpleMinigameSettings.ChosenPlayerType == SimpleModPlayerType.TwinStick)
        {
            inputList.Add(new InputDetails(InputActions.Vertical, "Walk Up", true, Pole.Positive));
            inputList.Add(new InputDetails(InputActions.Horizontal, "Walk Left", true, Pole.Negative));
            inputList.Add(new InputDetails(InputActions.Vertical, "Walk Down", true, Pole.Negative));
            inputList.Add(new InputDetails(InputActions.Horizontal, "Walk Right", true, Pole.Positive));

            if (SimpleMinigameSettings.ChosenPlayerType == SimpleModPlayerType.TwinStick)
            {
                inputList.Add(new InputDetails(InputActions.MouseMoveDummyAction, InputActions.LookHorizontal, "Aim", true, Pole.Positive, ControllerType.Mouse));
            }
        }

        // The use-item label follows startHoldingRifle, so a player who starts with a rifle sees
        // Shoot instead of Punch.
        if (this.SimpleModPlayerSettings.startHoldingRifle)
        {
            inputList.Add(new InputDetails(InputActions.UseItemShoot, "Shoot / Use Item", false, Pole.Positive, ControllerType.Mouse));
        }
        else
        {
            inputList.Add(new InputDetails(InputActions.UseItemShoot, "Punch / Use Item", false, Pole.Positive, ControllerType.Mouse));
        }

        // Drop Item is added in every case, so the result always has at least two entries.
        inputList.Add(new InputDetails(InputActions.Cancel, "Drop Item"));

        return inputList.ToArray();
    }

}
