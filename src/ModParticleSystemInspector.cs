/*
 * Draws a runtime ImGui inspector for one particle system and writes every edit straight back to
 * it. The object comes from a ModReflectedType and is cast to ModParticleSystem. The single method
 * runs every frame and draws one collapsible section per module in a fixed order, each wrapped in
 * its own PushID/PopID scope. Most module headers have an enable checkbox on the same row. Inside
 * each section, values follow one pattern: copy a property into a local, let a ModEditorGui or
 * ImGui widget edit the local by ref, then assign it back, whether or not the user changed it. The
 * emission section also builds a column layout for the burst list and adds or removes bursts by
 * rebuilding the array.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ImGuiNET;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

/// <summary>
/// Custom inspector which is used to view and edit the properties and fields of a particle system at runtime.
/// </summary>
public class ModParticleSystemInspector : ModInspector
{
    /// <summary>
    /// Called once per frame with the reflected wrapper. The cast below throws InvalidCastException
    /// unless the target is a ModParticleSystem. Each section's PopID sits outside its header `if`,
    /// so the ID stack balances whether the header is open or closed. Widgets drawn later in the
    /// method see values that earlier sections already wrote back in the same frame.
    /// </summary>
    public void OnInspector(ModReflectedType component)
    {
        // Get the particle system
        ModParticleSystem particleSystem = (ModParticleSystem)component.GetTarget();

        // Define ImGui Flags
        ImGuiTreeNodeFlags imGui_treeNodeFlags = ImGuiTreeNodeFlags.Framed | ImGuiTreeNodeFlags.NoTreePushOnOpen | ImGuiTreeNodeFlags.NoAutoOpenOnLog | ImGuiTreeNodeFlags.SpanAvailWidth;

        // Main
        ImGui.PushID("ParticleMain");
        // The text after "##" is hidden but is still part of the widget ID. Appending the instance
        // ID gives each inspected system its own open or closed state for this header.
        if (ImGui.CollapsingHeader("Main##" + particleSystem.GetInstanceID(), imGui_treeNodeFlags))
        {
            // Duration
            float duration = particleSystem.duration;
            // Properties cannot be passed by ref, so each value goes through a local. The
            // assignment after the widget is what actually changes the particle system, and it
            // runs every frame even if nothing was edited.
            ModEditorGui.InputFloat("Duration", ref duration);
            particleSystem.duration = duration;

            // Looping
            bool looping = particleSystem.looping;
            ModEditorGui.InputBool("Looping", ref looping);
            particleSystem.looping = looping;
            ModEditorGui.HelpMarker("Runs the particle simulation for a full lifetime whenever the system is enabled.\nThis makes it look like the particle system has been running for some time and not that it has just started.");

            // Prewarm
            bool prewarm = particleSystem.prewarm;
            ModEditorGui.InputBool("Prewarm", ref prewarm);
            particleSystem.prewarm = prewarm;

            // Start Delay
            ParticleSystem.MinMaxCurve startDelay = particleSystem.startDelay;
            // MinMaxCurve is a struct, so the widget edits a copy. Assigning it back is the only
            // way the edited mode, constants or curves reach the system.
            ModEditorGui.InputMinMaxCurve("StartDelay", ref startDelay);
            particleSystem.startDelay = startDelay;

            // Start Lifetime
            ParticleSystem.MinMaxCurve startLifetime = particleSystem.startLifetime;
            ModEditorGui.InputMinMaxCurve("Start Lifetime", ref startLifetime);
            particleSystem.startLifetime = startLifetime;

            // Start Speed
            ParticleSystem.MinMaxCurve startSpeed = particleSystem.startSpeed;
            ModEditorGui.InputMinMaxCurve("Start Speed", ref startSpeed);
            particleSystem.startSpeed = startSpeed;

            // Size 3D
            bool startSize3D = particleSystem.startSize3D;
            ModEditorGui.InputBool("3D Start Size", ref startSize3D);
            particleSystem.startSize3D = startSize3D;

            // This checks the flag just edited above, so ticking "3D Start Size" shows the three
            // axis fields in the same frame. When the flag is off, the single "Start Size" value
            // is the X curve only, and Y and Z keep whatever they held.
            if (startSize3D)
            {
                ParticleSystem.MinMaxCurve startSizeX = particleSystem.startSizeX;
                ParticleSystem.MinMaxCurve startSizeY = particleSystem.startSizeY;
                ParticleSystem.MinMaxCurve startSizeZ = particleSystem.startSizeZ;
                ModEditorGui.InputMinMaxCurveVec3("StartSize3D", "X", "Y", "Z", ref startSizeX, ref startSizeY, ref startSizeZ);
                particleSystem.startSizeX = startSizeX;
                particleSystem.startSizeY = startSizeY;
                particleSystem.startSizeZ = startSizeZ;
            }
            else
            {
                ParticleSystem.MinMaxCurve startSizeX = particleSystem.startSizeX;
                ModEditorGui.InputMinMaxCurve("Start Size", ref startSizeX);
                particleSystem.startSizeX = startSizeX;
            }

            // Start Rotation 3D
            bool startRotation3d = particleSystem.startRotation3D;
            ModEditorGui.InputBool("3D Start Rotation", ref startRotation3d);
            particleSystem.startRotation3D = startRotation3d;

            if (startRotation3d)
            {
                ParticleSystem.MinMaxCurve startRotationX = particleSystem.startRotationX;
                ParticleSystem.MinMaxCurve startRotationY = particleSystem.startRotationY;
                ParticleSystem.MinMaxCurve startRotationZ = particleSystem.startRotationZ;
                ModEditorGui.InputMinMaxCurveVec3("StartRotation3D", "X", "Y", "Z", ref startRotationX, ref startRotationY, ref startRotationZ);
                particleSystem.startRotationX = startRotationX;
                particleSystem.startRotationY = startRotationY;
                particleSystem.startRotationZ = startRotationZ;
            }
            else
            {
                // With 3D rotation off, the single "Start Rotation" control reads and writes only
                // the Z curve, and X and Y are left untouched.
                ParticleSystem.MinMaxCurve startRotation = particleSystem.startRotationZ;
                ModEditorGui.InputMinMaxCurve("Start Rotation", ref startRotation);
                particleSystem.startRotationZ = startRotation;
            }

            // Flip Rotation
            float flipRotation = particleSystem.flipRotation;
            ModEditorGui.InputFloat("Flip Rotation", ref flipRotation);
            particleSystem.flipRotation = flipRotation;

            // Start Color
            ParticleSystem.MinMaxGradient startColor = particleSystem.startColor;
            // The gradient editor gets a swatch-only colour picker (NoInputs) with a half-alpha
            // checkerboard preview (AlphaPreviewHalf).
            ModEditorGui.InputMinMaxGradient("Start Color", ref startColor, ImGuiColorEditFlags.NoInputs | ImGuiColorEditFlags.AlphaPreviewHalf);
            particleSystem.startColor = startColor;

            // Gravity Modifier
            ParticleSystem.MinMaxCurve gravityModifier = particleSystem.gravityModifier;
            ModEditorGui.InputMinMaxCurve("Gravity Modifier", ref gravityModifier);
            particleSystem.gravityModifier = gravityModifier;

            // Simulation Space
            particleSystem.simulationSpace = (ParticleSystemSimulationSpace)ModEditorGui.InputEnum("Simulation Space", typeof(ParticleSystemSimulationSpace), (int)particleSystem.simulationSpace, false, new int[] { 2 });

            // Simulation Speed
            float simulationSpeed = particleSystem.simulationSpeed;
            ModEditorGui.InputFloat("Simulation Speed", ref simulationSpeed);
            particleSystem.simulationSpeed = simulationSpeed;

            // Delta Time
            int useUnscaledTime = ModEditorGui.InputCombo("Delta Time", new string[] { "Scaled", "Unscaled" }, particleSystem.useUnscaledTime ? 1 : 0);
            particleSystem.useUnscaledTime = useUnscaledTime == 1;

            // Scaling Mode
            particleSystem.scalingMode = (ParticleSystemScalingMode)ModEditorGui.InputEnum("Scaling Mode", typeof(ParticleSystemScalingMode), (int)particleSystem.scalingMode);

            // Play On Awake
            bool playOnAwake = particleSystem.playOnAwake;
            ModEditorGui.InputBool("Play On Awake", ref playOnAwake);
            particleSystem.playOnAwake = playOnAwake;

            // Emmittion Velocity
            particleSystem.emitterVelocityMode = (ParticleSystemEmitterVelocityMode)ModEditorGui.InputEnum("Emitter Velocity", typeof(ParticleSystemEmitterVelocityMode), (int)particleSystem.emitterVelocityMode);

            // Max Particles
            int maxParticles = particleSystem.maxParticles;
            // The entered integer is assigned as is; no range is applied here.
            ModEditorGui.InputInt("Max Particles", ref maxParticles);
            particleSystem.maxParticles = maxParticles;

            // Auto Random Seed
            bool autoRandomSeed = particleSystem.autoRandomSeed;
            ModEditorGui.InputBool("Auto Random Seed", ref autoRandomSeed);
            particleSystem.autoRandomSeed = autoRandomSeed;

            // This uses the auto-seed flag just edited, so turning auto seed off shows the manual
            // seed field in the same frame.
            if (!autoRandomSeed)
            {
                // The seed is a uint but the widget edits an int. Default unchecked casts keep the
                // bits, so a seed of 4294967295 shows as -1 and writes back as 4294967295.
                int randomSeed = (int)particleSystem.randomSeed;
                ModEditorGui.InputInt("Random Seed", ref randomSeed);
                particleSystem.randomSeed = (uint)randomSeed;
            }

            // Stop Action
            ParticleSystemStopAction stopAction = particleSystem.stopAction;
            // Captured into a local only to feed the combo. The returned int becomes the new stop
            // action.
            particleSystem.stopAction = (ParticleSystemStopAction)ModEditorGui.InputEnum("Stop Action", typeof(ParticleSystemStopAction), (int)stopAction);

            // Culling Mode
            ParticleSystemCullingMode cullingMode = particleSystem.cullingMode;
            particleSystem.cullingMode = (ParticleSystemCullingMode)ModEditorGui.InputEnum("Culling Mode", typeof(ParticleSystemCullingMode), (int)cullingMode);

            // Ring Buffer Mode
            ParticleSystemRingBufferMode ringBufferMode = particleSystem.ringBufferMode;
            particleSystem.ringBufferMode = (ParticleSystemRingBufferMode)ModEditorGui.InputEnum("Ring Buffer Mode", typeof(ParticleSystemRingBufferMode), (int)ringBufferMode);
        }
        ImGui.PopID();

        // Emission
        ImGui.PushID("Emission");

        // The enable checkbox is drawn before the header, and its "##"-only label shows no text.
        // SameLine puts the collapsing header to its right. The flag is written back even while
        // the section is collapsed.
        bool emissionModuleActive = particleSystem.emissionEnabled;
        ImGui.Checkbox("##hide_label_EmissionEnabled", ref emissionModuleActive);
        ImGui.SameLine();
        particleSystem.emissionEnabled = emissionModuleActive;

        // Every emission value below is read and written only while this header is open.
        if (ImGui.CollapsingHeader("Emission##" + particleSystem.GetInstanceID(), imGui_treeNodeFlags))
        {
            ParticleSystem.MinMaxCurve rateOverTime = particleSystem.rateOverTime;
            ModEditorGui.InputMinMaxCurve("Rate over Time", ref rateOverTime);
            particleSystem.rateOverTime = rateOverTime;

            ParticleSystem.MinMaxCurve rateOverDistance = particleSystem.rateOverDistance;
            ModEditorGui.InputMinMaxCurve("Rate over Distance", ref rateOverDistance);
            particleSystem.rateOverDistance = rateOverDistance;

            // Bursts
            ImGui.Text("Bursts");
            // The bursts come back as an array of structs. Per-row edits and any add or remove
            // change this local array, which is assigned back once at the end of the block.
            ParticleSystem.Burst[] emissionbursts = particleSystem.emissionBursts;
            // ItemSize is the width budget for the five burst columns. It is widened here for the
            // header row, then narrowed below for the input row.
            float ItemSize = ModEditorGui.GetAvailableWidth();

            ItemSize += ImGui.GetStyleVec2(ImGuiStyleVar.FramePadding).x; // Remove the padding outside of the table

            String[] labels = new String[5] { "Time", "Count", "Cycles", "Interval", "Probability" };

            // Zero item spacing lets each header cell's dummy padding and text sit flush, so the
            // five cells add up to ItemSize.
            ImGui.PushStyleVarVec2(ImGuiStyleVar.ItemSpacing, new UnityEngine.Vector2(0, 0));

            // Burst headers
            for (int i = 0; i < labels.Length; i++)
            {
                // Each label is centred in a column ItemSize / 5 wide. For example, with ItemSize
                // 500 and a label 40 wide, the column is 100 and the dummy on each side is (100 -
                // 40) / 2 = 30.
                UnityEngine.Vector2 headerSize = ImGui.CalcTextSize(labels[i]);
                float headerWidth = ItemSize / 5 - headerSize.x;
                ImGui.Dummy(new(headerWidth / 2, 0));
                ImGui.SameLine();
                ImGui.Text(labels[i]);
                ImGui.SameLine();
                ImGui.Dummy(new(headerWidth / 2, 0));
                // The last label skips SameLine so the burst rows start on a new line.
                if (i != labels.Length - 1)
                    ImGui.SameLine();
            }

            // Restores the item spacing that was in effect before the zero-spacing push.
            ImGui.PopStyleVar();

            // The current vertical spacing is read so the next push changes only the horizontal
            // gap, to 4 pixels.
            UnityEngine.Vector2 itemSpacing = ImGui.GetStyleVec2(ImGuiStyleVar.ItemSpacing);

            ImGui.PushStyleVarVec2(ImGuiStyleVar.ItemSpacing, new UnityEngine.Vector2(4, itemSpacing.y));

            // While the push above is active, the style returns the pushed spacing of 4. The row
            // width loses one frame padding, six gaps (24 pixels) and one font size. For example,
            // ItemSize 484 with padding 4 and font 13 leaves 484 - 4 - 24 - 13 = 443, so each
            // column is about 88.6.
            ItemSize -= ImGui.GetStyleVec2(ImGuiStyleVar.FramePadding).x;
            ItemSize -= ImGui.GetStyleVec2(ImGuiStyleVar.ItemSpacing).x * 6;
            ItemSize -= ImGui.GetFontSize();

            // With no bursts, a centred "Empty" note replaces the rows. It uses the same
            // left-dummy-plus-SameLine centring as the headers.
            if (emissionbursts.Length == 0)
            {
                var sizeEmpty = ImGui.CalcTextSize("Empty");
                ImGui.Dummy(new((ItemSize - sizeEmpty.x) / 2, 0));
                ImGui.SameLine();
                ImGui.Text("Empty");
            }

            // Sets the default width for every field in the rows. It is popped after the loop.
            ImGui.PushItemWidth(ItemSize / 5);

            // Each burst draws one row: time, count, cycles with its mode combo, interval and
            // probability, then a remove button.
            for (int i = 0; i < emissionbursts.Length; i++)
            {
                // Struct fields cannot be passed by ref through the array indexer in these calls,
                // so each field is copied into a local first.
                float burstTime = emissionbursts[i].time;
                ParticleSystem.MinMaxCurve burstCount = emissionbursts[i].count;
                int burstCycle = emissionbursts[i].cycleCount;
                float burstInterval = emissionbursts[i].repeatInterval;
                float burstProbability = emissionbursts[i].probability;

                // The "##Name" + i IDs stay unique per row within the Emission scope. Without the
                // index, every row would share one widget state.
                ImGui.InputFloat("##BurstTime" + i, ref burstTime); ImGui.SameLine();
                ModEditorGui.StartMinMaxCurve("##BurstCount" + i, ref burstCount, false, ItemSize / 5); ImGui.SameLine();
                // The cycles field gets a width 20 narrower than the other columns. The
                // preview-less combo that follows is drawn on the same line.
                ImGui.PushItemWidth(ItemSize / 5 - 20);
                string text = "Infinite";

                // A cycle count of 0 means infinite. In that case a read-only text field showing
                // "Infinite" replaces the number input.
                if (burstCycle != 0) ImGui.InputInt("##BurstCycles" + i, ref burstCycle);
                else ImGui.InputTextField("##BurstCyclesText" + i, ref text, "", ImGuiInputTextFlags.ReadOnly);
                ImGui.SameLine(); ImGui.PopItemWidth();
                // The combo starts on "Infinite" when the count is 0 and on "Count" otherwise.
                int burstCycleSelection = ModEditorGui.StartCombo("##hidelabel_BurstCycleCombo" + i, new string[] { "Infinite", "Count" }, burstCycle == 0 ? 0 : 1, ImGuiComboFlags.NoPreview);
                // Choosing "Infinite" sets 0. Choosing "Count" keeps an existing count, or turns 0
                // into 1. For example, a burst at 0 cycles switched to "Count" becomes 1, while
                // one at 5 stays 5.
                ImGui.SameLine(); burstCycle = burstCycleSelection == 0 ? 0 : burstCycle == 0 ? 1 : burstCycle;
                ImGui.InputFloat("##BurstRepeatInterval" + i, ref burstInterval); ImGui.SameLine();
                ImGui.InputFloat("##BurstProbability" + i, ref burstProbability);

                // Array elements are variables, so assigning a field here changes the struct
                // stored in the array itself, not a copy.
                emissionbursts[i].time = burstTime;
                emissionbursts[i].count = burstCount;
                // The clamp raises any negative count typed into the cycles field to 0, which
                // means infinite.
                emissionbursts[i].cycleCount = Mathf.Clamp(burstCycle, 0, Int32.MaxValue);
                // The repeat interval is kept positive. For example, an entered 0 or -2 is stored
                // as 0.0001.
                emissionbursts[i].repeatInterval = Mathf.Clamp(burstInterval, 0.0001f, float.MaxValue);
                emissionbursts[i].probability = burstProbability;

                ImGui.SameLine();
                // Removal rebuilds the array without this element. The i-- makes the next pass
                // revisit slot i, which now holds the burst that followed, so no row is skipped.
                // For example, removing index 1 of three draws the old index 2 as row 1 in the
                // same frame.
                if (ImGui.Button("-##BurstRemoveButton" + i))
                {
                    List<ParticleSystem.Burst> emissionBurstsFixed = new List<ParticleSystem.Burst>(emissionbursts);
                    emissionBurstsFixed.RemoveAt(i);
                    emissionbursts = emissionBurstsFixed.ToArray();
                    i--;
                }
            }
            // Matches the PushItemWidth made before the loop. The inner cycles-width push was
            // already popped inside each row.
            ImGui.PopItemWidth();

            // Restores the spacing that was in effect before the 4-pixel horizontal gap was
            // pushed.
            ImGui.PopStyleVar();

            // Add Burst
            if (ImGui.Button("Add Burst", new UnityEngine.Vector2(-1, 0)))
            {
                List<ParticleSystem.Burst> emissionBurstsFixed = new List<ParticleSystem.Burst>(emissionbursts);
                emissionBurstsFixed.Add(new ParticleSystem.Burst());
                emissionbursts = emissionBurstsFixed.ToArray();
            }

            // Update Bursts
            particleSystem.emissionBursts = emissionbursts;
        }
        ImGui.PopID();

        // Shape
        ImGui.PushID("Shape");

        bool shape = particleSystem.shapeEnabled;
        ImGui.Checkbox("##hide_label_ShapeEnabled", ref shape);
        ImGui.SameLine(); particleSystem.shapeEnabled = shape;

        if (ImGui.CollapsingHeader("Shape##" + particleSystem.GetInstanceID(), imGui_treeNodeFlags))
        {
            ParticleSystemShapeType shapeType = particleSystem.shapeType;
            // The two arrays are parallel: a combo index selects both the label and the shape type
            // it writes.
            string[] PARTICLE_SHAPE_TYPES = new string[] { "Sphere", "Hemisphere", "Box", "Cone", "Donut" };
            ParticleSystemShapeType[] shapeTypes = new ParticleSystemShapeType[] { ParticleSystemShapeType.Sphere, ParticleSystemShapeType.Hemisphere, ParticleSystemShapeType.Box, ParticleSystemShapeType.Cone, ParticleSystemShapeType.Donut };
            // Several variants share one combo entry. For example, BoxShell and BoxEdge both show
            // as "Box", and ConeVolume shows as "Cone". Any other shape type shows as index 0,
            // "Sphere", without being changed.
            int index = particleSystem.shapeType switch
            {
                ParticleSystemShapeType.Sphere => 0,
                ParticleSystemShapeType.Hemisphere => 1,
                ParticleSystemShapeType.Box or ParticleSystemShapeType.BoxShell or ParticleSystemShapeType.BoxEdge => 2,
                ParticleSystemShapeType.Cone or ParticleSystemShapeType.ConeVolume => 3,
                ParticleSystemShapeType.Donut => 4,
                _ => 0
            };
            // The shape is written only when the combo index changes. Merely drawing the section
            // therefore leaves a variant like BoxShell, or an unlisted type, in place.
            int lastIndex = index;

            index = ModEditorGui.InputCombo("Shape", PARTICLE_SHAPE_TYPES, index);

            if (lastIndex != index)
            {
                // Picking an entry writes the base type of that group, so choosing "Box" always
                // starts as plain Box and "Cone" as Cone.
                shapeType = shapeTypes[index];
                particleSystem.shapeType = shapeType;
            }

            // Index 2 (Box) gets the emit-from and thickness controls. All other entries share the
            // radius and arc controls, with extra fields for cone and donut.
            if (index != 2)
            {
                if (index == 3)
                {
                    float angle = particleSystem.angle;
                    ModEditorGui.InputFloat("Angle", ref angle);
                    particleSystem.angle = angle;
                }

                float radius = particleSystem.radius;
                ModEditorGui.InputFloat("Radius", ref radius);
                particleSystem.radius = radius;

                // This tests the local shape type, which the combo branch above updates, so the
                // donut radius appears in the same frame the donut is picked.
                if (shapeType == ParticleSystemShapeType.Donut)
                {
                    float donutRadius = particleSystem.donutRadius;
                    ModEditorGui.InputFloat("Donut Radius", ref donutRadius);
                    particleSystem.donutRadius = donutRadius;
                }

                float radiusThickness = particleSystem.radiusThickness;
                // Thickness is dragged in steps of 0.01 within 0 to 1. Arc is dragged in steps of
                // 0.25 within 0 to 360. Both show three decimals.
                ModEditorGui.InputDragFloat("Radius Thickness", ref radiusThickness, 0.01F, 0, 1, format: "%.3f");
                particleSystem.radiusThickness = radiusThickness;

                float arc = particleSystem.arc;
                ModEditorGui.InputDragFloat("Arc", ref arc, 0.25F, 0, 360, format: "%.3f");
                particleSystem.arc = arc;

                // Indents the arc mode and spread controls under "Arc" so they read as its
                // sub-settings. Unindent takes the same 20 back.
                ImGui.Indent(20);

                particleSystem.arcMode = (ParticleSystemShapeMultiModeValue)ModEditorGui.InputEnum("Mode", typeof(ParticleSystemShapeMultiModeValue), (int)particleSystem.arcMode);

                float arcSpread = particleSystem.arcSpread;
                ModEditorGui.InputSliderFloat("Spread", ref arcSpread, 0, 1, format: "%.3f");
                particleSystem.arcSpread = arcSpread;

                ImGui.Unindent(20);

                if (index == 3)
                {
                    float length = particleSystem.length;
                    ModEditorGui.InputFloat("Length", ref length);
                    particleSystem.length = length;

                    // The combo starts on "Base" for Cone and on "Volume" for anything else in the
                    // cone group. The result is written back every frame while this branch runs.
                    int emitFromBase = shapeType == ParticleSystemShapeType.Cone ? 0 : 1;

                    emitFromBase = ModEditorGui.InputCombo("Emit From:", new string[] { "Base", "Volume" }, emitFromBase);
                    particleSystem.shapeType = emitFromBase == 0 ? ParticleSystemShapeType.Cone : ParticleSystemShapeType.ConeVolume;
                }
            }
            else
            {
                // The box variant maps to an emit-from index: Box to 0, BoxShell to 1, and
                // anything else to 2 (Edge). The shape type is written back every frame from the
                // chosen index.
                int index2 = shapeType switch
                {
                    ParticleSystemShapeType.BoxShell => 1,
                    ParticleSystemShapeType.Box => 0,
                    _ => 2
                };
                index2 = ModEditorGui.InputCombo("Emit From:", new string[] { "Volume", "Shell", "Edge" }, index2);
                particleSystem.shapeType = index2 switch
                {
                    1 => ParticleSystemShapeType.BoxShell,
                    0 => ParticleSystemShapeType.Box,
                    _ => ParticleSystemShapeType.BoxEdge
                };

                // This tests the shape type captured before the emit-from combo. After switching
                // to Shell or Edge, the thickness field appears on the next frame, and it
                // disappears one frame late after switching back to Volume.
                if (shapeType is ParticleSystemShapeType.BoxShell or ParticleSystemShapeType.BoxEdge)
                {
                    Vector3 boxThickness = particleSystem.boxThickness;
                    ModEditorGui.InputVec3("Box Thickness", ref boxThickness);
                    particleSystem.boxThickness = boxThickness;
                }
            }

            // Position, rotation, scale and the direction and position randomisers are shown for
            // every shape, after the shape-specific fields.
            Vector3 position = particleSystem.position;
            ModEditorGui.InputVec3("Position", ref position);
            particleSystem.position = position;

            Vector3 rotation = particleSystem.rotation;
            ModEditorGui.InputVec3("Rotation", ref rotation);
            particleSystem.rotation = rotation;

            Vector3 scale = particleSystem.scale;
            ModEditorGui.InputVec3("Scale", ref scale);
            particleSystem.scale = scale;

            bool alignToDirection = particleSystem.alignToDirection;
            ModEditorGui.InputBool("Align To Direction", ref alignToDirection);
            particleSystem.alignToDirection = alignToDirection;

            float randomizeDirection = particleSystem.randomizeDirection;
            ModEditorGui.InputFloat("Randomize Direction", ref randomizeDirection);
            particleSystem.randomizeDirection = randomizeDirection;

            float sphericalDirectionAmount = particleSystem.sphericalDirectionAmount;
            ModEditorGui.InputFloat("Spherize Direction", ref sphericalDirectionAmount);
            particleSystem.sphericalDirectionAmount = sphericalDirectionAmount;

            float randomPositionAmount = particleSystem.randomPositionAmount;
            ModEditorGui.InputFloat("Randomize Position", ref randomPositionAmount);
            particleSystem.randomPositionAmount = randomPositionAmount;
        }
        ImGui.PopID();

        // Velocity Over Lifetime
        ImGui.PushID("VelocityOverLifetime");

        bool velOverLifetime = particleSystem.velocityOverLifeTimeEnabled;
        ImGui.Checkbox("##hide_label_VelocityOverLifeTimeEnabled", ref velOverLifetime);
        ImGui.SameLine(); particleSystem.velocityOverLifeTimeEnabled = velOverLifetime;

        if (ImGui.CollapsingHeader("Velocity Over Lifetime##" + particleSystem.GetInstanceID(), imGui_treeNodeFlags))
        {
            // Linear velocity is edited as three curves in one row, then written back per axis.
            ParticleSystem.MinMaxCurve velOverLifetimeLinearX = particleSystem.x;
            ParticleSystem.MinMaxCurve velOverLifetimeLinearY = particleSystem.y;
            ParticleSystem.MinMaxCurve velOverLifetimeLinearZ = particleSystem.z;
            ModEditorGui.InputMinMaxCurveVec3("VelocityOverLifetimeLinearXYZ", "Linear X", "Y", "Z", ref velOverLifetimeLinearX, ref velOverLifetimeLinearY, ref velOverLifetimeLinearZ);
            particleSystem.x = velOverLifetimeLinearX;
            particleSystem.y = velOverLifetimeLinearY;
            particleSystem.z = velOverLifetimeLinearZ;

            ImGui.Indent(20);
            // The indent marks Space as belonging to the linear velocity above it.
            particleSystem.space = (ParticleSystemSimulationSpace)ModEditorGui.InputEnum("Space", typeof(ParticleSystemSimulationSpace), (int)particleSystem.space);
            ImGui.Unindent(20);

            ParticleSystem.MinMaxCurve velOverLifetimeOrbitalX = particleSystem.orbitalX;
            ParticleSystem.MinMaxCurve velOverLifetimeOrbitalY = particleSystem.orbitalY;
            ParticleSystem.MinMaxCurve velOverLifetimeOrbitalZ = particleSystem.orbitalZ;
            ModEditorGui.InputMinMaxCurveVec3("VelocityOverLifetimeOrbitalXYZ", "Orbital X", "Y", "Z", ref velOverLifetimeOrbitalX, ref velOverLifetimeOrbitalY, ref velOverLifetimeOrbitalZ);
            particleSystem.orbitalX = velOverLifetimeOrbitalX;
            particleSystem.orbitalY = velOverLifetimeOrbitalY;
            particleSystem.orbitalZ = velOverLifetimeOrbitalZ;

            ParticleSystem.MinMaxCurve velOverLifetimeOrbitalOffsetX = particleSystem.orbitalOffsetX;
            ParticleSystem.MinMaxCurve velOverLifetimeOrbitalOffsetY = particleSystem.orbitalOffsetY;
            ParticleSystem.MinMaxCurve velOverLifetimeOrbitalOffsetZ = particleSystem.orbitalOffsetZ;
            ModEditorGui.InputMinMaxCurveVec3("VelocityOverLifetimeOrbitalOffsetXYZ", "Orbital Offset X", "Y", "Z", ref velOverLifetimeOrbitalOffsetX, ref velOverLifetimeOrbitalOffsetY, ref velOverLifetimeOrbitalOffsetZ);
            particleSystem.orbitalOffsetX = velOverLifetimeOrbitalOffsetX;
            particleSystem.orbitalOffsetY = velOverLifetimeOrbitalOffsetY;
            particleSystem.orbitalOffsetZ = velOverLifetimeOrbitalOffsetZ;

            ImGui.Indent(20);
            ParticleSystem.MinMaxCurve velOverLifetimeRadial = particleSystem.radial;
            ModEditorGui.InputMinMaxCurve("Radial", ref velOverLifetimeRadial);
            particleSystem.radial = velOverLifetimeRadial;
            ImGui.Unindent(20);

            ParticleSystem.MinMaxCurve velOverLifetimeSpeedModifier = particleSystem.speedModifier;
            ModEditorGui.InputMinMaxCurve("Speed Modifier", ref velOverLifetimeSpeedModifier);
            particleSystem.speedModifier = velOverLifetimeSpeedModifier;
        }
        ImGui.PopID();

        // Limit Velocity Over Lifetime
        ImGui.PushID("LimitVelocityOveLifetime");

        bool limitVelOverLifetime = particleSystem.limitVelocityOverLifetimeEnabled;
        ImGui.Checkbox("##hide_label_limitVelocityOverLifetimeEnabled", ref limitVelOverLifetime);
        ImGui.SameLine(); particleSystem.limitVelocityOverLifetimeEnabled = limitVelOverLifetime;

        if (ImGui.CollapsingHeader("Limit Velocity Over Lifetime##" + particleSystem.GetInstanceID(), imGui_treeNodeFlags))
        {
            bool separateAxes = particleSystem.separateAxes;
            ModEditorGui.InputBool("Separate Axes", ref separateAxes);
            particleSystem.separateAxes = separateAxes;

            // Without separate axes, one speed curve is edited. With separate axes, three per-axis
            // curves and a Space combo are shown instead. Either way, the flag just edited decides
            // this in the same frame.
            if (!separateAxes)
            {
                ParticleSystem.MinMaxCurve limitVelocityOverLifetimeSpeed = particleSystem.speed;
                ModEditorGui.InputMinMaxCurve("Speed", ref limitVelocityOverLifetimeSpeed);
                particleSystem.speed = limitVelocityOverLifetimeSpeed;
            }
            else
            {
                ParticleSystem.MinMaxCurve limitVelocityOverLifetimeSpeedX = particleSystem.speedX;
                ParticleSystem.MinMaxCurve limitVelocityOverLifetimeSpeedY = particleSystem.speedY;
                ParticleSystem.MinMaxCurve limitVelocityOverLifetimeSpeedZ = particleSystem.speedZ;
                ModEditorGui.InputMinMaxCurveVec3("LimitVelocityOverLifetimeSpeed", "X", "Y", "Z", ref limitVelocityOverLifetimeSpeedX, ref limitVelocityOverLifetimeSpeedY, ref limitVelocityOverLifetimeSpeedZ);
                particleSystem.speedX = limitVelocityOverLifetimeSpeedX;
                particleSystem.speedY = limitVelocityOverLifetimeSpeedY;
                particleSystem.speedZ = limitVelocityOverLifetimeSpeedZ;
                // This Space combo appears only in the separate-axes branch, after the three speed
                // curves.
                particleSystem.velocityOverLifeTimeSpace = (ParticleSystemSimulationSpace)ModEditorGui.InputEnum("Space", typeof(ParticleSystemSimulationSpace), (int)particleSystem.velocityOverLifeTimeSpace);
            }

            ImGui.Indent(20);
            float dampen = particleSystem.dampen;
            ModEditorGui.InputFloat("Dampen", ref dampen);
            particleSystem.dampen = dampen;
            ImGui.Unindent(20);

            ParticleSystem.MinMaxCurve limitVelocityOverLifetimeDrag = particleSystem.drag;
            ModEditorGui.InputMinMaxCurve("Drag", ref limitVelocityOverLifetimeDrag);
            particleSystem.drag = limitVelocityOverLifetimeDrag;

            ImGui.Indent(20);
            bool multiplyBySize = particleSystem.multiplyBySize;
            ModEditorGui.InputBool("Multiply by Size", ref multiplyBySize);
            particleSystem.multiplyBySize = multiplyBySize;

            bool multiplyByVelocity = particleSystem.multiplyByVelocity;
            ModEditorGui.InputBool("Multiply by Velocity", ref multiplyByVelocity);
            particleSystem.multiplyByVelocity = multiplyByVelocity;
            ImGui.Unindent(20);
        }
        ImGui.PopID();

        // Inherit Velocity
        ImGui.PushID("InheritVelocity");

        bool inheritVelocity = particleSystem.inheritVelocityEnabled;
        ImGui.Checkbox("##hide_label_InheritVelocityEnabled", ref inheritVelocity);
        ImGui.SameLine(); particleSystem.inheritVelocityEnabled = inheritVelocity;

        if (ImGui.CollapsingHeader("Inherit Velocity##" + particleSystem.GetInstanceID(), imGui_treeNodeFlags))
        {
            // The mode local only feeds the combo's starting value. The combo's result is assigned
            // directly.
            ParticleSystemInheritVelocityMode inheritVelocityMode = particleSystem.inheritVelocityMode;
            particleSystem.inheritVelocityMode = (ParticleSystemInheritVelocityMode)ModEditorGui.InputEnum("Mode", typeof(ParticleSystemInheritVelocityMode), (int)inheritVelocityMode);

            ParticleSystem.MinMaxCurve inheritVelocityMultiplier = particleSystem.multiplier;
            ModEditorGui.InputMinMaxCurve("Multiplier", ref inheritVelocityMultiplier);
            particleSystem.multiplier = inheritVelocityMultiplier;
        }
        ImGui.PopID();

        // Lifetime By Emitter Speed
        ImGui.PushID("LifetimeByEmitterSpeed");

        bool lifetimeByEmitterSpeed = particleSystem.lifetimeByEmitterSpeedEnabled;
        ImGui.Checkbox("##hide_label_LifetimeByEmitterSpeedEnabled", ref lifetimeByEmitterSpeed);
        ImGui.SameLine(); particleSystem.lifetimeByEmitterSpeedEnabled = lifetimeByEmitterSpeed;

        if (ImGui.CollapsingHeader("Lifetime By Emitter Speed##" + particleSystem.GetInstanceID(), imGui_treeNodeFlags))
        {
            ParticleSystem.MinMaxCurve lifetimeByEmitterSpeedMultiplier = particleSystem.lifetimeByEmitterSpeedMultiplier;
            ModEditorGui.InputMinMaxCurve("Multiplier", ref lifetimeByEmitterSpeedMultiplier);
            particleSystem.lifetimeByEmitterSpeedMultiplier = lifetimeByEmitterSpeedMultiplier;

            // The speed range is a Vector2 edited as a pair, with no order or bounds applied here.
            Vector2 lifetimeByEmitterSpeedRange = particleSystem.lifetimeByEmitterSpeedRange;
            ModEditorGui.InputVec2("Speed Range", ref lifetimeByEmitterSpeedRange);
            particleSystem.lifetimeByEmitterSpeedRange = lifetimeByEmitterSpeedRange;
        }
        ImGui.PopID();

        // Force Over Lifetime
        ImGui.PushID("ForceOverLifetime");

        bool forceOverLifetime = particleSystem.forceOverLifetimeEnabled;
        ImGui.Checkbox("##hide_label_ForceOverLifetimeEnabled", ref forceOverLifetime);
        ImGui.SameLine(); particleSystem.forceOverLifetimeEnabled = forceOverLifetime;

        if (ImGui.CollapsingHeader("Force Over Lifetime##" + particleSystem.GetInstanceID(), imGui_treeNodeFlags))
        {
            ParticleSystem.MinMaxCurve forceOverLifetimeX = particleSystem.forceOverLifetimeX;
            ParticleSystem.MinMaxCurve forceOverLifetimeY = particleSystem.forceOverLifetimeY;
            ParticleSystem.MinMaxCurve forceOverLifetimeZ = particleSystem.forceOverLifetimeZ;
            // This reuses an ID string from the Limit Velocity section, but the ForceOverLifetime
            // ID scope keeps the widget state separate.
            ModEditorGui.InputMinMaxCurveVec3("LimitVelocityOverLifetimeSpeed", "X", "Y", "Z", ref forceOverLifetimeX, ref forceOverLifetimeY, ref forceOverLifetimeZ);
            particleSystem.forceOverLifetimeX = forceOverLifetimeX;
            particleSystem.forceOverLifetimeY = forceOverLifetimeY;
            particleSystem.forceOverLifetimeZ = forceOverLifetimeZ;
            particleSystem.forceOverLifetimeSpace = (ParticleSystemSimulationSpace)ModEditorGui.InputEnum("Space", typeof(ParticleSystemSimulationSpace), (int)particleSystem.forceOverLifetimeSpace);

            // Only the X curve's mode is checked, after this frame's edit. The Randomize toggle
            // shows when X is in TwoConstants mode, whatever Y and Z use.
            if (forceOverLifetimeX.mode == ParticleSystemCurveMode.TwoConstants)
            {
                bool forceOverLifetimeRandomize = particleSystem.forceOverLifetimeRandomize;
                ModEditorGui.InputBool("Randomize", ref forceOverLifetimeRandomize);
                particleSystem.forceOverLifetimeRandomize = forceOverLifetimeRandomize;
            }
        }
        ImGui.PopID();

        // Color Over Lifetime
        ImGui.PushID("ColorOverLifetime");

        bool colorOverLifetime = particleSystem.colorOverLifetimeEnabled;
        ImGui.Checkbox("##hide_label_ColorOverLifetimeEnabled", ref colorOverLifetime);
        ImGui.SameLine(); particleSystem.colorOverLifetimeEnabled = colorOverLifetime;

        // Nothing follows the "##", so this header's ID comes only from its label inside the
        // ColorOverLifetime ID scope, without the instance ID used by the other headers.
        if (ImGui.CollapsingHeader("Color Over Lifetime##", imGui_treeNodeFlags))
        {
            ParticleSystem.MinMaxGradient colorOverLifetimeColor = particleSystem.colorOverLifetimeColor;
            ModEditorGui.InputMinMaxGradient("Color", ref colorOverLifetimeColor, ImGuiColorEditFlags.NoInputs | ImGuiColorEditFlags.AlphaPreviewHalf);
            particleSystem.colorOverLifetimeColor = colorOverLifetimeColor;
        }
        ImGui.PopID();

        // Color By Speed
        ImGui.PushID("ColorBySpeed");

        bool colorBySpeed = particleSystem.colorBySpeedEnabled;
        ImGui.Checkbox("##hide_label_ColorBySpeedEnabled", ref colorBySpeed);
        ImGui.SameLine(); particleSystem.colorBySpeedEnabled = colorBySpeed;

        if (ImGui.CollapsingHeader("Color By Speed##", imGui_treeNodeFlags))
        {
            ParticleSystem.MinMaxGradient colorBySpeedColor = particleSystem.colorBySpeedColor;
            ModEditorGui.InputMinMaxGradient("Color", ref colorBySpeedColor, ImGuiColorEditFlags.NoInputs | ImGuiColorEditFlags.AlphaPreviewHalf);
            particleSystem.colorBySpeedColor = colorBySpeedColor;

            Vector2 colorBySpeedRange = particleSystem.colorBySpeedRange;
            ModEditorGui.InputVec2("Speed Range", ref colorBySpeedRange);
            particleSystem.colorBySpeedRange = colorBySpeedRange;
        }
        ImGui.PopID();

        // Size Over Lifetime
        ImGui.PushID("SizeOverLifetime");

        bool sizeOverLifetime = particleSystem.sizeOverLifetimeEnabled;
        ImGui.Checkbox("##hide_label_sizeOverLifetimeEnabled", ref sizeOverLifetime);
        ImGui.SameLine(); particleSystem.sizeOverLifetimeEnabled = sizeOverLifetime;

        if (ImGui.CollapsingHeader("Size over Lifetime##" + particleSystem.GetInstanceID(), imGui_treeNodeFlags))
        {
            bool sizeOverLifetimeSeparateAxes = particleSystem.sizeOverLifetimeSeparateAxes;
            ModEditorGui.InputBool("Separate Axes", ref sizeOverLifetimeSeparateAxes);
            particleSystem.sizeOverLifetimeSeparateAxes = sizeOverLifetimeSeparateAxes;

            // The separate-axes flag just edited picks between one "Size" curve and three per-axis
            // curves.
            if (!sizeOverLifetimeSeparateAxes)
            {
                ParticleSystem.MinMaxCurve sizeOverLifetimeSize = particleSystem.sizeOverLifetimeSize;
                ModEditorGui.InputMinMaxCurve("Size", ref sizeOverLifetimeSize);
                particleSystem.sizeOverLifetimeSize = sizeOverLifetimeSize;
            }
            else
            {
                ParticleSystem.MinMaxCurve sizeOverLifetimeSizeX = particleSystem.sizeOverLifetimeX;
                ParticleSystem.MinMaxCurve sizeOverLifetimeSizeY = particleSystem.sizeOverLifetimeY;
                ParticleSystem.MinMaxCurve sizeOverLifetimeSizeZ = particleSystem.sizeOverLifetimeZ;
                // The ID string matches one used in earlier sections, but the SizeOverLifetime ID
                // scope keeps the widget state separate.
                ModEditorGui.InputMinMaxCurveVec3("LimitVelocityOverLifetimeSpeed", "X", "Y", "Z", ref sizeOverLifetimeSizeX, ref sizeOverLifetimeSizeY, ref sizeOverLifetimeSizeZ);
                particleSystem.sizeOverLifetimeX = sizeOverLifetimeSizeX;
                particleSystem.sizeOverLifetimeY = sizeOverLifetimeSizeY;
                particleSystem.sizeOverLifetimeZ = sizeOverLifetimeSizeZ;
            }
        }
        ImGui.PopID();

        // Size By Speed
        ImGui.PushID("SizeBySpeed");

        bool sizeBySpeed = particleSystem.sizeBySpeedEnabled;
        ImGui.Checkbox("##hide_label_sizeBySpeedEnabled", ref sizeBySpeed);
        ImGui.SameLine(); particleSystem.sizeBySpeedEnabled = sizeBySpeed;

        if (ImGui.CollapsingHeader("Size by Speed##" + particleSystem.GetInstanceID(), imGui_treeNodeFlags))
        {
            bool sizeBySpeedSeparateAxes = particleSystem.sizeBySpeedSeparateAxes;
            ModEditorGui.InputBool("Separate Axes", ref sizeBySpeedSeparateAxes);
            particleSystem.sizeBySpeedSeparateAxes = sizeBySpeedSeparateAxes;

            if (!sizeBySpeedSeparateAxes)
            {
                ParticleSystem.MinMaxCurve sizeBySpeedSize = particleSystem.sizeBySpeedSize;
                ModEditorGui.InputMinMaxCurve("Size", ref sizeBySpeedSize);
                particleSystem.sizeBySpeedSize = sizeBySpeedSize;
            }
            else
            {
                ParticleSystem.MinMaxCurve sizeBySpeedSizeX = particleSystem.sizeBySpeedSizeX;
                ParticleSystem.MinMaxCurve sizeBySpeedSizeY = particleSystem.sizeBySpeedSizeY;
                ParticleSystem.MinMaxCurve sizeBySpeedSizeZ = particleSystem.sizeBySpeedSizeZ;
                ModEditorGui.InputMinMaxCurveVec3("SizeBySpeedVec3", "X", "Y", "Z", ref sizeBySpeedSizeX, ref sizeBySpeedSizeY, ref sizeBySpeedSizeZ);
                particleSystem.sizeBySpeedSizeX = sizeBySpeedSizeX;
                particleSystem.sizeBySpeedSizeY = sizeBySpeedSizeY;
                particleSystem.sizeBySpeedSizeZ = sizeBySpeedSizeZ;
            }

            Vector2 sizeBySpeedRange = particleSystem.sizeBySpeedRange;
            ModEditorGui.InputVec2("Speed Range", ref sizeBySpeedRange);
            particleSystem.sizeBySpeedRange = sizeBySpeedRange;
        }
        ImGui.PopID();

        // Rotation Over Lifetime
        ImGui.PushID("RotationOverLifetime");

        bool rotationOverLifetime = particleSystem.rotationOverLifetimeEnabled;
        ImGui.Checkbox("##hide_label_rotationOverLifetimeEnabled", ref rotationOverLifetime);
        ImGui.SameLine(); particleSystem.rotationOverLifetimeEnabled = rotationOverLifetime;

        if (ImGui.CollapsingHeader("Rotation over Lifetime##" + particleSystem.GetInstanceID(), imGui_treeNodeFlags))
        {
            bool rotationOverLifetimeSeparateAxes = particleSystem.rotationOverLifetimeSeparateAxes;
            ModEditorGui.InputBool("Separate Axes", ref rotationOverLifetimeSeparateAxes);
            particleSystem.rotationOverLifetimeSeparateAxes = rotationOverLifetimeSeparateAxes;

            // Without separate axes, the single "Angular Velocity" edits only the Z curve.
            if (!rotationOverLifetimeSeparateAxes)
            {
                ParticleSystem.MinMaxCurve rotationOverLifetimeZ = particleSystem.rotationOverLifetimeZ;
                ModEditorGui.InputMinMaxCurve("Angular Velocity", ref rotationOverLifetimeZ);
                particleSystem.rotationOverLifetimeZ = rotationOverLifetimeZ;
            }
            else
            {
                ParticleSystem.MinMaxCurve rotationOverLifetimeX = particleSystem.rotationOverLifetimeX;
                ParticleSystem.MinMaxCurve rotationOverLifetimeY = particleSystem.rotationOverLifetimeY;
                ParticleSystem.MinMaxCurve rotationOverLifetimeZ = particleSystem.rotationOverLifetimeZ;
                ModEditorGui.InputMinMaxCurveVec3("AngularVelocityVec3", "X", "Y", "Z", ref rotationOverLifetimeX, ref rotationOverLifetimeY, ref rotationOverLifetimeZ);
                particleSystem.rotationOverLifetimeX = rotationOverLifetimeX;
                particleSystem.rotationOverLifetimeY = rotationOverLifetimeY;
                particleSystem.rotationOverLifetimeZ = rotationOverLifetimeZ;
            }
        }
        ImGui.PopID();

        // Rotation By Speed
        ImGui.PushID("RotationBySpeed");

        bool rotationBySpeed = particleSystem.rotationBySpeedEnabled;
        ImGui.Checkbox("##hide_label_rotationBySpeedEnabled", ref rotationBySpeed);
        ImGui.SameLine(); particleSystem.rotationBySpeedEnabled = rotationBySpeed;

        if (ImGui.CollapsingHeader("Rotation by Speed##" + particleSystem.GetInstanceID(), imGui_treeNodeFlags))
        {
            bool rotationBySpeedSeparateAxes = particleSystem.rotationBySpeedSeparateAxes;
            ModEditorGui.InputBool("Separate Axes", ref rotationBySpeedSeparateAxes);
            particleSystem.rotationBySpeedSeparateAxes = rotationBySpeedSeparateAxes;

            // Without separate axes, the single "Angular Velocity" here edits only the X curve.
            if (!rotationBySpeedSeparateAxes)
            {
                ParticleSystem.MinMaxCurve rotationBySpeedX = particleSystem.rotationBySpeedX;
                ModEditorGui.InputMinMaxCurve("Angular Velocity", ref rotationBySpeedX);
                particleSystem.rotationBySpeedX = rotationBySpeedX;
            }
            else
            {
                ParticleSystem.MinMaxCurve rotationBySpeedX = particleSystem.rotationBySpeedX;
                ParticleSystem.MinMaxCurve rotationBySpeedY = particleSystem.rotationBySpeedY;
                ParticleSystem.MinMaxCurve rotationBySpeedZ = particleSystem.rotationBySpeedZ;
                ModEditorGui.InputMinMaxCurveVec3("RotationBySpeedAngularVelocityV3", "X", "Y", "Z", ref rotationBySpeedX, ref rotationBySpeedY, ref rotationBySpeedZ);
                particleSystem.rotationBySpeedX = rotationBySpeedX;
                particleSystem.rotationBySpeedY = rotationBySpeedY;
                particleSystem.rotationBySpeedZ = rotationBySpeedZ;
            }


            // The speed range is shown whether or not axes are separate.
            Vector2 rotationBySpeedRange = particleSystem.rotationBySpeedRange;
            ModEditorGui.InputVec2("Speed Range", ref rotationBySpeedRange);
            particleSystem.rotationBySpeedRange = rotationBySpeedRange;
        }
        ImGui.PopID();

        // External Forces
        ImGui.PushID("ExternalForces");

        bool externalForces = particleSystem.externalForcesEnabled;
        ImGui.Checkbox("##hide_label_externalForcesEnabled", ref externalForces);
        ImGui.SameLine(); particleSystem.externalForcesEnabled = externalForces;

        if (ImGui.CollapsingHeader("External Forces##" + particleSystem.GetInstanceID(), imGui_treeNodeFlags))
        {
            ParticleSystem.MinMaxCurve externalForcesMultiplier = particleSystem.externalForcesMultiplier;
            ModEditorGui.InputMinMaxCurve("Multiplier", ref externalForcesMultiplier);
            particleSystem.externalForcesMultiplier = externalForcesMultiplier;

            // The filter enum and the layer mask are edited independently. Both are written back
            // each frame while the header is open.
            particleSystem.externalForcesInfluenceFilter = (ParticleSystemGameObjectFilter)ModEditorGui.InputEnum("Influence Filter", typeof(ParticleSystemGameObjectFilter), (int)particleSystem.externalForcesInfluenceFilter);

            LayerMask externalForcesInfluenceMask = particleSystem.externalForcesLayerMask;
            ModEditorGui.InputLayerMask("Influence Mask", ref externalForcesInfluenceMask);
            particleSystem.externalForcesLayerMask = externalForcesInfluenceMask;
        }
        ImGui.PopID();

        // Noise
        ImGui.PushID("Noise");

        bool noise = particleSystem.noiseEnabled;
        ImGui.Checkbox("##hide_label_noiseEnabled", ref noise);
        ImGui.SameLine(); particleSystem.noiseEnabled = noise;

        if (ImGui.CollapsingHeader("Noise##" + particleSystem.GetInstanceID(), imGui_treeNodeFlags))
        {
            bool noiseSeparateAxes = particleSystem.noiseSeparateAxes;
            ModEditorGui.InputBool("Separate Axes", ref noiseSeparateAxes);
            particleSystem.noiseSeparateAxes = noiseSeparateAxes;

            // The strength fields switch between one curve and three per-axis curves on the flag
            // just edited. The remap block below uses the same flag.
            if (!noiseSeparateAxes)
            {
                ParticleSystem.MinMaxCurve noiseStrength = particleSystem.noiseStrength;
                ModEditorGui.InputMinMaxCurve("Strength", ref noiseStrength);
                particleSystem.noiseStrength = noiseStrength;
            }
            else
            {
                ParticleSystem.MinMaxCurve noiseStrengthX = particleSystem.noiseStrengthX;
                ParticleSystem.MinMaxCurve noiseStrengthY = particleSystem.noiseStrengthY;
                ParticleSystem.MinMaxCurve noiseStrengthZ = particleSystem.noiseStrengthZ;
                ModEditorGui.InputMinMaxCurveVec3("NoiseSeperateAxesVec3", "X", "Y", "Z", ref noiseStrengthX, ref noiseStrengthY, ref noiseStrengthZ);
                particleSystem.noiseStrengthX = noiseStrengthX;
                particleSystem.noiseStrengthY = noiseStrengthY;
                particleSystem.noiseStrengthZ = noiseStrengthZ;
            }

            float noiseFrequency = particleSystem.noiseFrequency;
            ModEditorGui.InputFloat("Frequency", ref noiseFrequency);
            particleSystem.noiseFrequency = noiseFrequency;

            ParticleSystem.MinMaxCurve noiseScrollSpeed = particleSystem.noiseScrollSpeed;
            ModEditorGui.InputMinMaxCurve("Scroll Speed", ref noiseScrollSpeed);
            particleSystem.noiseScrollSpeed = noiseScrollSpeed;

            bool noiseDamping = particleSystem.noiseDamping;
            ModEditorGui.InputBool("Damping", ref noiseDamping);
            particleSystem.noiseDamping = noiseDamping;

            int noiseOctaves = particleSystem.noiseOctaves;
            ModEditorGui.InputInt("Octaves", ref noiseOctaves);
            particleSystem.noiseOctaves = noiseOctaves;

            // Octave multiplier and scale appear only when more than one octave is set, using the
            // count just entered. For example, typing 2 shows them in the same frame.
            if (noiseOctaves > 1)
            {
                float noiseOctaveMultiplier = particleSystem.noiseOctaveMultiplier;
                ModEditorGui.InputFloat("Octaves Multiplier", ref noiseOctaveMultiplier);
                particleSystem.noiseOctaveMultiplier = noiseOctaveMultiplier;

                float noiseOctaveScale = particleSystem.noiseOctaveScale;
                ModEditorGui.InputFloat("Octaves Scale", ref noiseOctaveScale);
                particleSystem.noiseOctaveScale = noiseOctaveScale;
            }

            particleSystem.noiseQuality = (ParticleSystemNoiseQuality)ModEditorGui.InputEnum("Influence Filter", typeof(ParticleSystemNoiseQuality), (int)particleSystem.noiseQuality);

            bool noiseRemapEnabled = particleSystem.noiseRemapEnabled;
            ModEditorGui.InputBool("Remap", ref noiseRemapEnabled);
            particleSystem.noiseRemapEnabled = noiseRemapEnabled;

            // The remap curves show only while remap is on. They follow the same separate-axes
            // choice as the strength fields.
            if (noiseRemapEnabled)
            {
                if (!noiseSeparateAxes)
                {
                    ParticleSystem.MinMaxCurve noiseRemapCurve = particleSystem.noiseRemapCurve;
                    ModEditorGui.InputMinMaxCurve("Remap Curve", ref noiseRemapCurve);
                    particleSystem.noiseRemapCurve = noiseRemapCurve;
                }
                else
                {
                    ParticleSystem.MinMaxCurve noiseRemapCurveX = particleSystem.noiseRemapCurveX;
                    ParticleSystem.MinMaxCurve noiseRemapCurveY = particleSystem.noiseRemapCurveY;
                    ParticleSystem.MinMaxCurve noiseRemapCurveZ = particleSystem.noiseRemapCurveZ;
                    ModEditorGui.InputMinMaxCurveVec3("NoiseRemapCurveXYZ", "X", "Y", "Z", ref noiseRemapCurveX, ref noiseRemapCurveY, ref noiseRemapCurveZ);
                    particleSystem.noiseRemapCurveX = noiseRemapCurveX;
                    particleSystem.noiseRemapCurveY = noiseRemapCurveY;
                    particleSystem.noiseRemapCurveZ = noiseRemapCurveZ;
                }
            }

            ParticleSystem.MinMaxCurve noisePositionAmount = particleSystem.noisePositionAmount;
            ModEditorGui.InputMinMaxCurve("Position Amount", ref noisePositionAmount);
            particleSystem.noisePositionAmount = noisePositionAmount;

            ParticleSystem.MinMaxCurve noiseRotationAmount = particleSystem.noiseRotationAmount;
            ModEditorGui.InputMinMaxCurve("Rotation Amount", ref noiseRotationAmount);
            particleSystem.noiseRotationAmount = noiseRotationAmount;

            ParticleSystem.MinMaxCurve noiseSizeAmount = particleSystem.noiseSizeAmount;
            ModEditorGui.InputMinMaxCurve("Size Amount", ref noiseSizeAmount);
            particleSystem.noiseSizeAmount = noiseSizeAmount;
        }
        ImGui.PopID();

        // Texture Sheet Animation
        ImGui.PushID("TextureSheetAnimation");

        bool textureSheet = particleSystem.textureSheetAnimationEnabled;
        ImGui.Checkbox("##textureSheetEnabled", ref textureSheet);
        ImGui.SameLine(); particleSystem.textureSheetAnimationEnabled = textureSheet;

        if (ImGui.CollapsingHeader("Texture Sheet Animation##" + particleSystem.GetInstanceID(), imGui_treeNodeFlags))
        {
            // Tile counts are plain integers assigned as entered.
            int numTilesX = particleSystem.numTilesX;
            ModEditorGui.InputInt("Tiles X", ref numTilesX);
            particleSystem.numTilesX = numTilesX;

            int numTilesY = particleSystem.numTilesY;
            ModEditorGui.InputInt("Tiles Y", ref numTilesY);
            particleSystem.numTilesY = numTilesY;

            particleSystem.sheetAnimation = (ParticleSystemAnimationType)ModEditorGui.InputEnum("Animation", typeof(ParticleSystemAnimationType), (int)particleSystem.sheetAnimation);
            particleSystem.rowMode = (ParticleSystemAnimationRowMode)ModEditorGui.InputEnum("Row Mode", typeof(ParticleSystemAnimationRowMode), (int)particleSystem.rowMode);

            // This tests the row mode already written back above, so choosing Custom shows the Row
            // field in the same frame.
            if (particleSystem.rowMode == ParticleSystemAnimationRowMode.Custom)
            {
                int rowIndex = particleSystem.rowIndex;
                ModEditorGui.InputInt("Row", ref rowIndex);
                particleSystem.rowIndex = rowIndex;
            }

            particleSystem.timeMode = (ParticleSystemAnimationTimeMode)ModEditorGui.InputEnum("Time Mode", typeof(ParticleSystemAnimationTimeMode), (int)particleSystem.timeMode);

            ParticleSystem.MinMaxCurve startFrame = particleSystem.startFrame;
            ModEditorGui.InputMinMaxCurve("Start Frame", ref startFrame);
            particleSystem.startFrame = startFrame;

            // Lifetime mode shows the frame curve and cycle count. Speed mode shows the speed
            // range. Any other time mode shows neither.
            if (particleSystem.timeMode == ParticleSystemAnimationTimeMode.Lifetime)
            {
                ParticleSystem.MinMaxCurve frameOverTime = particleSystem.frameOverTime;
                ModEditorGui.InputMinMaxCurve("Frame Over Time", ref frameOverTime);
                particleSystem.frameOverTime = frameOverTime;

                int cycleCount = particleSystem.cycleCount;
                ModEditorGui.InputInt("Cycles", ref cycleCount);
                particleSystem.cycleCount = cycleCount;
            }
            else if (particleSystem.timeMode == ParticleSystemAnimationTimeMode.Speed)
            {
                Vector2 speedRange = particleSystem.speedRange;
                ModEditorGui.InputVec2("Speed Range", ref speedRange);
                particleSystem.speedRange = speedRange;
            }

            // The UV channel mask is edited as bit flags rather than a single enum value, then
            // cast back from int.
            particleSystem.uvChannelMask = (UnityEngine.Rendering.UVChannelFlags)ModEditorGui.InputFlags("Affected UV Channels", typeof(UnityEngine.Rendering.UVChannelFlags), (int)particleSystem.uvChannelMask);
        }
        ImGui.PopID();

        // Renderer Module
        ImGui.PushID("Renderer");

        bool rendererModule = particleSystem.rendererEnabled;
        ImGui.Checkbox("##hide_label_rendererEnabled", ref rendererModule);
        ImGui.SameLine(); particleSystem.rendererEnabled = rendererModule;

        if (ImGui.CollapsingHeader("Renderer##" + particleSystem.GetInstanceID(), imGui_treeNodeFlags))
        {
            // The render mode is captured before the combo, so the branches below follow the
            // previous mode. For example, switching to Stretch shows the stretch fields from the
            // next frame on.
            ParticleSystemRenderMode renderMode = particleSystem.renderMode;
            particleSystem.renderMode = (ParticleSystemRenderMode)ModEditorGui.InputEnum("Render Mode", typeof(ParticleSystemRenderMode), (int)renderMode);

            if (renderMode == ParticleSystemRenderMode.Mesh)
            {
                // The wrapper draws this member itself, looked up by the name string, instead of
                // through a typed input.
                ModEditorGui.DrawValue("Prop", component);
            }

            if (renderMode == ParticleSystemRenderMode.Stretch)
            {
                float cameraVelocityScale = particleSystem.cameraVelocityScale;
                ModEditorGui.InputFloat("Camera Scale", ref cameraVelocityScale);
                particleSystem.cameraVelocityScale = cameraVelocityScale;

                float velocityScale = particleSystem.velocityScale;
                ModEditorGui.InputFloat("Speed Scale", ref velocityScale);
                particleSystem.velocityScale = velocityScale;

                float lengthScale = particleSystem.lengthScale;
                ModEditorGui.InputFloat("Length Scale", ref lengthScale);
                particleSystem.lengthScale = lengthScale;

                bool freeformStretching = particleSystem.freeformStretching;
                ModEditorGui.InputBool("Freeform Stretching", ref freeformStretching);
                particleSystem.freeformStretching = freeformStretching;

                bool rotateWithStretchDirection = particleSystem.rotateWithStretchDirection;
                // The third argument is the negation of the freeform stretching value read back
                // just above, so this control follows that toggle.
                ModEditorGui.InputBool("Rotate With Stretch", ref rotateWithStretchDirection, !freeformStretching);
                particleSystem.rotateWithStretchDirection = rotateWithStretchDirection;
            }

            float normalDirection = particleSystem.normalDirection;
            ModEditorGui.InputFloat("Normal Direction", ref normalDirection);
            particleSystem.normalDirection = normalDirection;

            // As with "Prop", this member is drawn by name through the component wrapper rather
            // than through a typed input.
            ModEditorGui.DrawValue("material", component);

            ParticleSystemSortMode sortMode = particleSystem.sortMode;
            particleSystem.sortMode = (ParticleSystemSortMode)ModEditorGui.InputEnum("Sort Mode", typeof(ParticleSystemSortMode), (int)sortMode);

            ModEditorGui.DrawValue("Alignment", component);

            float sortingFudge = particleSystem.sortingFudge;
            ModEditorGui.InputFloat("Sorting Fudge", ref sortingFudge);
            particleSystem.sortingFudge = sortingFudge;

            float minParticleSize = particleSystem.minParticleSize;
            ModEditorGui.InputFloat("Min Particle Size", ref minParticleSize);
            particleSystem.minParticleSize = minParticleSize;

            float maxParticleSize = particleSystem.maxParticleSize;
            ModEditorGui.InputFloat("Max Particle Size", ref maxParticleSize);
            particleSystem.maxParticleSize = maxParticleSize;

            Vector3 flip = particleSystem.flip;
            ModEditorGui.InputVec3("Flip", ref flip);
            particleSystem.flip = flip;

            Vector3 pivot = particleSystem.pivot;
            ModEditorGui.InputVec3("Pivot", ref pivot);
            particleSystem.pivot = pivot;

            // The last three renderer enums use the same int round-trip: the current value goes in
            // as an int, and the result is cast and assigned.
            particleSystem.maskInteraction = (SpriteMaskInteraction)ModEditorGui.InputEnum("Masking", typeof(SpriteMaskInteraction), (int)particleSystem.maskInteraction);
            particleSystem.shadowCastingMode = (UnityEngine.Rendering.ShadowCastingMode)ModEditorGui.InputEnum("Cast Shadows", typeof(UnityEngine.Rendering.ShadowCastingMode), (int)particleSystem.shadowCastingMode);
            particleSystem.motionVectorGenerationMode = (MotionVectorGenerationMode)ModEditorGui.InputEnum("Motion Vectors", typeof(MotionVectorGenerationMode), (int)particleSystem.motionVectorGenerationMode);
        }
        // Closes the Renderer scope, leaving the ID stack as it was when the method started.
        ImGui.PopID();
    }
}
