using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Object = UnityEngine.Object;

#if PLATFORM_STANDALONE_WIN || PLATFORM_STANDALONE_OSX || PLATFORM_STANDALONE_LINUX
using Rewired.Integration.UnityUI;
#endif


public partial class PostProcessWidgetLogic
{
	/// <summary>
	/// The grey of a setting whose override is off.
	/// </summary>
	private static readonly Color DisabledTextColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	int checkboxid = 0;
	int mixerColor = 0;

	private string m_selectedPostProcessOption;
	private PummelMod m_mod;
	private string[] m_presetNames;
	private List<ModPostProcessSettings> m_postProcessPresets;
	private PostProcessProfile m_customPostProcessProfile;

	public bool HasLoadedPostProcessPresets()
	{
		return m_presetNames != null;
	}

	public void SetMod(PummelMod mod)
	{
		m_mod = mod;
	}

	public void RefreshCustomPostProcessProfile()
	{
		if ((m_mod != null) && (m_mod.CustomPostProcess != null))
		{
			m_customPostProcessProfile = m_mod.CustomPostProcess.GetPostProcessProfile();
		}
	}

	public void LoadPostProcessPresets()
	{
		string path = System.IO.Path.Combine(Application.streamingAssetsPath, "PostProcessPresets");
		var tempNames = new List<string>(ModDataReaderWriter.GetFileNamesOfSpecificType(path, "data"));
		tempNames.Add("Custom");
		m_presetNames = tempNames.ToArray();
		m_postProcessPresets = ModDataReaderWriter.LoadPostProcessPresets(path, m_presetNames);
	}

	public void DrawPostProcessPresetSelector()
	{
		ModEditorGui.HelpMarker("Choose an effect to apply to the screen.");
		m_selectedPostProcessOption = ModEditorGui.InputCombo("Screen Effects Preset", m_presetNames, m_mod.GetSelectedPostProcessingPreset());
		if (m_selectedPostProcessOption != m_mod.GetSelectedPostProcessingPreset())
		{
			m_mod.SetSelectedPostProcessingPreset(m_selectedPostProcessOption);

			ModPostProcessSettings temp = (m_selectedPostProcessOption == "Custom") 
				? m_mod.CustomPostProcess : m_postProcessPresets.Find(t => t.PresetName == m_mod.GetSelectedPostProcessingPreset());
			
			m_mod.postProcess = temp;

			EditorSystem.Instance.m_postProcessVolume.sharedProfile = m_mod.postProcess.GetPostProcessProfile();
		}
	}

	public void DrawCustomPostProcessingUI()
	{
		if (m_selectedPostProcessOption == "Custom")
		{
			RefreshCustomPostProcessProfile();

			if (m_customPostProcessProfile == null)
			{
				return;
			}

			checkboxid = m_customPostProcessProfile.GetHashCode();
			DrawAmbientOcclusionInspector();
			DrawBloomInspector();
			DrawChromaticAberrationInspector();
			DrawColorGradingInspector();
			DrawDepthOfFieldInspector();
			DrawGrainInspector();
			DrawLensDistortioninspector();
			DrawVignetteInspector();

			if (ImGui.Button("Add Effect...", new Vector2(-1.0f, 25.0f)))
			{
				ImGui.OpenPopup("AddEffectPopup");
			}

			if (ImGui.BeginPopup("AddEffectPopup", ImGuiWindowFlags.None))
			{
				AmbientOcclusion ao;
				if (ImGui.Selectable("Ambient Occlusion", false, m_customPostProcessProfile.TryGetSettings(out ao) ? ImGuiSelectableFlags.Disabled : ImGuiSelectableFlags.None))
				{
					m_customPostProcessProfile.AddSettings<AmbientOcclusion>();
				}

				Bloom b;
				if (ImGui.Selectable("Bloom", false, m_customPostProcessProfile.TryGetSettings(out b) ? ImGuiSelectableFlags.Disabled : ImGuiSelectableFlags.None))
				{
					m_customPostProcessProfile.AddSettings<Bloom>();
				}

				ChromaticAberration ca;
				if (ImGui.Selectable("Chromatic Aberration", false, m_customPostProcessProfile.TryGetSettings(out ca) ? ImGuiSelectableFlags.Disabled : ImGuiSelectableFlags.None))
				{
					m_customPostProcessProfile.AddSettings<ChromaticAberration>();
				}

				ColorGrading cg;
				if (ImGui.Selectable("Color Grading", false, m_customPostProcessProfile.TryGetSettings(out cg) ? ImGuiSelectableFlags.Disabled : ImGuiSelectableFlags.None))
				{
					m_customPostProcessProfile.AddSettings<ColorGrading>();
				}

				DepthOfField dof;
				if (ImGui.Selectable("Depth of Field", false, m_customPostProcessProfile.TryGetSettings(out dof) ? ImGuiSelectableFlags.Disabled : ImGuiSelectableFlags.None))
				{
					m_customPostProcessProfile.AddSettings<DepthOfField>();
				}

				Grain g;
				if (ImGui.Selectable("Grain", false, m_customPostProcessProfile.TryGetSettings(out g) ? ImGuiSelectableFlags.Disabled : ImGuiSelectableFlags.None))
				{
					m_customPostProcessProfile.AddSettings<Grain>();
				}

				LensDistortion ld;
				if (ImGui.Selectable("Lens Distortion", false, m_customPostProcessProfile.TryGetSettings(out ld) ? ImGuiSelectableFlags.Disabled : ImGuiSelectableFlags.None))
				{
					m_customPostProcessProfile.AddSettings<LensDistortion>();
				}

				Vignette v;
				if (ImGui.Selectable("Vignette", false, m_customPostProcessProfile.TryGetSettings(out v) ? ImGuiSelectableFlags.Disabled : ImGuiSelectableFlags.None))
				{
					m_customPostProcessProfile.AddSettings<Vignette>();
				}

				ImGui.EndPopup();
			}
		}
	}

	void DrawAmbientOcclusionInspector()
	{
		AmbientOcclusion ao;
		m_customPostProcessProfile.TryGetSettings(out ao);

		if (ao != null)
		{
			bool opened = true;

			ImGui.PushID("AmbientOcclusion");
			ImGui.Checkbox("##AmbientOcclusionHeader", ref ao.enabled.value);
			ImGui.SameLine(0.0f);

			if (ImGui.CloseableCollapsingHeader("Ambient Occlusion", ref opened))
			{
				ao.mode.value = (AmbientOcclusionMode)EnumParam("Mode", typeof(AmbientOcclusionMode), ref ao.mode.overrideState, (int)ao.mode.value);
				FloatParam(ao.intensity, typeof(AmbientOcclusion), "Intensity", "intensity", true);
				ColorParam(ao.color, "Color");
				BoolParam(ao.ambientOnly, "Ambient Only");
				// Thickness belongs to the multi-scale mode and radius to the scalable one.
				if (ao.mode.value == AmbientOcclusionMode.MultiScaleVolumetricObscurance)
				{
					FloatParam(ao.thicknessModifier, typeof(AmbientOcclusion), "Thickness Modifier", "thicknessModifier", true);
				}
				else
				{
					FloatParam(ao.radius, typeof(AmbientOcclusion), "Radius", "radius", true);
				}
			}

			if (!opened)
			{
				m_customPostProcessProfile.RemoveSettings(typeof(AmbientOcclusion));
			}

			ImGui.Separator();
			ImGui.PopID();
		}
	}

	void DrawDepthOfFieldInspector()
	{
		DepthOfField dof;
		m_customPostProcessProfile.TryGetSettings(out dof);

		if (dof != null)
		{
			bool opened = true;

			ImGui.PushID("DepthOfField");
			ImGui.Checkbox("##DepthOfFieldHeader", ref dof.enabled.value);
			ImGui.SameLine(0.0f);

			if (ImGui.CloseableCollapsingHeader("Depth of Field", ref opened))
			{
				FloatParam(dof.focusDistance, typeof(DepthOfField), "Focus Distance", "focusDistance");
				FloatParam(dof.aperture, typeof(DepthOfField), "Aperture", "aperture", true);
				FloatParam(dof.focalLength, typeof(DepthOfField), "Focal Length", "focalLength", true);
				dof.kernelSize.value = (KernelSize)EnumParam("Max Blur Size", typeof(KernelSize), ref dof.kernelSize.overrideState, (int)dof.kernelSize.value);
			}

			if (!opened)
			{
				m_customPostProcessProfile.RemoveSettings(typeof(DepthOfField));
			}

			ImGui.Separator();
			ImGui.PopID();
		}
	}

	void DrawBloomInspector()
	{
		Bloom bloom;
		m_customPostProcessProfile.TryGetSettings(out bloom);

		if (bloom != null)
		{
			bool opened = true;

			ImGui.PushID("Bloom");
			ImGui.Checkbox("##BloomHeader", ref bloom.enabled.value);
			ImGui.SameLine(0.0f);

			if (ImGui.CloseableCollapsingHeader("Bloom", ref opened))
			{
				FloatParam(bloom.intensity, typeof(Bloom), "Intensity", "intensity");
				FloatParam(bloom.threshold, typeof(Bloom), "Threshold", "threshold");
				FloatParam(bloom.softKnee, typeof(Bloom), "Soft Knee", "softKnee", true);
				FloatParam(bloom.clamp, typeof(Bloom), "Clamp", "clamp");
				FloatParam(bloom.diffusion, typeof(Bloom), "Diffusion", "diffusion", true);
				FloatParam(bloom.anamorphicRatio, typeof(Bloom), "Anamorphic Ratio", "anamorphicRatio", true);
				ColorParam(bloom.color, "Color");
			}
			
			if (!opened)
			{
				m_customPostProcessProfile.RemoveSettings(typeof(Bloom));
			}

			ImGui.Separator();
			ImGui.PopID();
		}
	}

	void DrawChromaticAberrationInspector()
	{
		ChromaticAberration ca;
		m_customPostProcessProfile.TryGetSettings(out ca);

		if (ca != null)
		{
			bool opened = true;

			ImGui.PushID("ChromaticAberration");
			ImGui.Checkbox("##ChromaticAberrationHeader", ref ca.enabled.value);
			ImGui.SameLine(0.0f);

			if (ImGui.CloseableCollapsingHeader("Chromatic Aberration", ref opened))
			{
				FloatParam(ca.intensity, typeof(ChromaticAberration), "Intensity", "intensity");
			}

			if (!opened)
			{
				m_customPostProcessProfile.RemoveSettings(typeof(ChromaticAberration));
			}

			ImGui.Separator();
			ImGui.PopID();
		}
	}

	void DrawColorGradingInspector()
	{
		ColorGrading cg;
		m_customPostProcessProfile.TryGetSettings(out cg);

		if (cg != null)
		{
			bool opened = true;

			ImGui.PushID("ColorGrading");
			ImGui.Checkbox("##ColorGradingHeader", ref cg.enabled.value);
			ImGui.SameLine(0.0f);

			if (ImGui.CloseableCollapsingHeader("Color Grading", ref opened))
			{
				ImGui.Text("White Balance");

				if (!cg.gradingMode.overrideState)
				{
					cg.gradingMode.overrideState = true;
				}

				if (cg.gradingMode.value != GradingMode.LowDefinitionRange)
				{
					cg.gradingMode.value = GradingMode.LowDefinitionRange;
				}
				
				FloatParam(cg.temperature, typeof(ColorGrading), "Temperature", "temperature", true);
				FloatParam(cg.tint, typeof(ColorGrading), "Tint", "tint", true);

				ImGui.Text("Tone");
				ColorParam(cg.colorFilter, "Color Filter");
				FloatParam(cg.hueShift, typeof(ColorGrading), "Hue Shift", "hueShift", true);
				FloatParam(cg.saturation, typeof(ColorGrading), "Saturation", "saturation", true);
				FloatParam(cg.brightness, typeof(ColorGrading), "Brightness", "brightness", true);
				FloatParam(cg.contrast, typeof(ColorGrading), "Contrast", "contrast", true);
				
				Vector4 transparentColor = new Vector4(0.409f, 0.609f, 0.409f, 1);

				ImGui.Text("Channel Mixer");
				float width = ImGui.GetWindowContentRegionWidth() / 3;
				width -= ImGui.GetStyleFloat(ImGuiStyleVar.ItemSpacing) * 3;
				width -= ImGui.GetStyleFloat(ImGuiStyleVar.FramePadding) * 2;

				if (mixerColor == 0)
					ImGui.PushStyleColor(ImGuiCol.Button, transparentColor);
				bool changed = ImGui.Button("Red", new Vector2(width, 0));
				if (mixerColor == 0)
					ImGui.PopStyleColor(1);

				if (changed)
					mixerColor = 0;
			
				ImGui.SameLine(0.0f);

				if (mixerColor == 1)
					ImGui.PushStyleColor(ImGuiCol.Button, transparentColor);
				changed = ImGui.Button("Green", new Vector2(width, 0));
				if (mixerColor == 1)
					ImGui.PopStyleColor(1);

				if (changed)
					mixerColor = 1;

				ImGui.SameLine(0.0f);

				if (mixerColor == 2)
					ImGui.PushStyleColor(ImGuiCol.Button, transparentColor);
				changed = ImGui.Button("Blue", new Vector2(width, 0));
				if (mixerColor == 2)
					ImGui.PopStyleColor(1);

				if (changed)
					mixerColor = 2;

				if (mixerColor == 0)
				{
					FloatParam(cg.mixerRedOutRedIn, typeof(ColorGrading), "Red", "mixerRedOutRedIn", true);
					FloatParam(cg.mixerRedOutGreenIn, typeof(ColorGrading), "Green", "mixerRedOutGreenIn", true);
					FloatParam(cg.mixerRedOutBlueIn, typeof(ColorGrading), "Blue", "mixerRedOutBlueIn", true);
				}
				else if (mixerColor == 1)
				{
					FloatParam(cg.mixerGreenOutRedIn, typeof(ColorGrading), "Red", "mixerGreenOutRedIn", true);
					FloatParam(cg.mixerGreenOutGreenIn, typeof(ColorGrading), "Green", "mixerGreenOutGreenIn", true);
					FloatParam(cg.mixerGreenOutBlueIn, typeof(ColorGrading), "Blue", "mixerGreenOutBlueIn", true);
				}
				else if (mixerColor == 2)
				{
					FloatParam(cg.mixerBlueOutRedIn, typeof(ColorGrading), "Red", "mixerBlueOutRedIn", true);
					FloatParam(cg.mixerBlueOutGreenIn, typeof(ColorGrading), "Green", "mixerBlueOutGreenIn", true);
					FloatParam(cg.mixerBlueOutBlueIn, typeof(ColorGrading), "Blue", "mixerBlueOutBlueIn", true);
				}
			}

			if (!opened)
			{
				m_customPostProcessProfile.RemoveSettings(typeof(ColorGrading));
			}

			ImGui.Separator();
			ImGui.PopID();
		}
	}

	void DrawGrainInspector()
	{
		Grain g;
		m_customPostProcessProfile.TryGetSettings(out g);

		if (g != null)
		{
			bool opened = true;

			ImGui.PushID("Grain");
			ImGui.Checkbox("##GrainHeader", ref g.enabled.value);
			ImGui.SameLine(0.0f);

			if (ImGui.CloseableCollapsingHeader("Grain", ref opened))
			{
				BoolParam(g.colored, "Colored");
				FloatParam(g.intensity, typeof(Grain), "Intensity", "intensity", true);
				FloatParam(g.size, typeof(Grain), "Size", "size", true);
				FloatParam(g.lumContrib, typeof(Grain), "Luminance Contribution", "lumContrib", true);
			}

			if (!opened)
			{
				m_customPostProcessProfile.RemoveSettings(typeof(Grain));
			}

			ImGui.Separator();
			ImGui.PopID();
		}
	}

	void DrawLensDistortioninspector()
	{
		LensDistortion ld;
		m_customPostProcessProfile.TryGetSettings(out ld);

		if (ld != null)
		{
			bool opened = true;

			ImGui.PushID("Lens Distortion");
			ImGui.Checkbox("##LensDistortionHeader", ref ld.enabled.value);
			ImGui.SameLine(0.0f);

			if (ImGui.CloseableCollapsingHeader("Lens Distortion", ref opened))
			{
				FloatParam(ld.intensity, typeof(LensDistortion), "Intensity", "intensity", true);
				FloatParam(ld.intensityX, typeof(LensDistortion), "X Multiplier", "intensityX", true);
				FloatParam(ld.intensityY, typeof(LensDistortion), "Y Multiplier", "intensityY", true);
				FloatParam(ld.centerX, typeof(LensDistortion), "Center X", "centerX", true);
				FloatParam(ld.centerY, typeof(LensDistortion), "Center Y", "centerY", true);
				FloatParam(ld.scale, typeof(LensDistortion), "Scale", "scale", true);
			}

			if (!opened)
			{
				m_customPostProcessProfile.RemoveSettings(typeof(LensDistortion));
			}

			ImGui.Separator();
			ImGui.PopID();
		}
	}

	void DrawVignetteInspector()
	{
		Vignette v;
		m_customPostProcessProfile.TryGetSettings(out v);

		if (v != null)
		{
			bool opened = true;

			ImGui.PushID("Vignette");
			ImGui.Checkbox("##VignetteHeader", ref v.enabled.value);
			ImGui.SameLine(0.0f);

			if (ImGui.CloseableCollapsingHeader("Vignette", ref opened))
			{
				v.mode.value = VignetteMode.Classic;
				ColorParam(v.color, "Color");
				Vector2Param(v.center, "Center");
				FloatParam(v.intensity, typeof(Vignette), "Intensity", "intensity", true);
				FloatParam(v.smoothness, typeof(Vignette), "Smoothness", "smoothness", true);
				FloatParam(v.roundness, typeof(Vignette), "Roundness", "roundness", true);
				BoolParam(v.rounded, "Rounded");
			}

			if (!opened)
			{
				m_customPostProcessProfile.RemoveSettings(typeof(Vignette));
			}

			ImGui.Separator();
			ImGui.PopID();
		}
	}

	void CheckBox(ref bool overrideState)
	{
		ImGui.PushID(checkboxid++);
		ImGui.Checkbox("", ref overrideState);
		ImGui.PopID();
		ImGui.SameLine(0.0f);
	}

	/// <summary>
	/// A float setting behind its override checkbox. The effect's field (found by name on its type)
	/// gives the limits: with slider, the field's Range is the slider's; without, the value is held
	/// inside the field's Range or above its Min, where it has one.
	/// </summary>
	void FloatParam(FloatParameter param, Type type, string label, string fieldName, bool slider = false)
	{
		CheckBox(ref param.overrideState);

		if (param.overrideState)
		{
			FieldInfo field = type.GetField(fieldName);
			RangeAttribute range = field.GetCustomAttribute<RangeAttribute>();
			if (slider)
			{
				param.value = ModEditorGui.InputSliderFloat(label, param.value, range.min, range.max);
			}
			else
			{
				param.value = ModEditorGui.InputFloat(label, param.value);
				UnityEngine.Rendering.PostProcessing.MinAttribute min = field.GetCustomAttribute<UnityEngine.Rendering.PostProcessing.MinAttribute>();
				if (range != null)
				{
					param.value = Mathf.Clamp(param.value, range.min, range.max);
				}
				else if (min != null)
				{
					param.value = Mathf.Max(param.value, min.min);
				}
			}
		}
		else
		{
			ModEditorGui.Text(label, param.value.ToString("0.###"), true, DisabledTextColor);
		}
	}

	void ColorParam(ColorParameter param, string label)
	{
		CheckBox(ref param.overrideState);

		if (param.overrideState)
		{
			param.value = ModEditorGui.InputColorPicker4(label, param.value);
		}
		else
		{
			ModEditorGui.Text(label, param.value.ToString(), true, DisabledTextColor);
		}
	}

	void BoolParam(BoolParameter param, string label)
	{
		CheckBox(ref param.overrideState);

		if (param.overrideState)
		{
			param.value = ModEditorGui.InputBool(label, param.value);
		}
		else
		{
			ModEditorGui.Text(label, param.value.ToString(), true, DisabledTextColor);
		}
	}

	void Vector2Param(Vector2Parameter param, string label)
	{
		CheckBox(ref param.overrideState);

		if (param.overrideState)
		{
			ModEditorGui.InputVec2(label, ref param.value);
		}
		else
		{
			ModEditorGui.Text(label, param.value.ToString(), true, DisabledTextColor);
		}
	}

	int EnumParam(string label, Type type, ref bool overrideState, int val)
	{
		CheckBox(ref overrideState);

		if (overrideState)
		{
			return ModEditorGui.InputEnum(label, type, val, true, null, null);
		}
		else
		{
			ModEditorGui.Text(label, Enum.GetName(type, val), true, new Vector4(0.5f, 0.5f, 0.5f, 1));
			return val;
		}
	}
}
