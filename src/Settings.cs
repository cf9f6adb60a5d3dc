using System;
using I2.Loc;
using UnityEngine;

/// <summary>
/// The player's game settings: language, graphics quality, effects quality and blood, and the
/// cosmetic loadouts. The loadouts are read from the saved preferences on first use.
/// </summary>
public static class Settings
{
	private static LoadoutManager s_loadoutManager;

	/// <summary>
	/// The shadow settings of the game's own graphics quality, taken at start, which
	/// SetGraphicsQualitySettings puts back after a mod's lighting changed them.
	/// </summary>
	private static float s_shadowDistance;
	private static int s_shadowCascades;
	private static float s_shadowCascade2Split;
	private static Vector3 s_shadowCascade4Split;
	private static ShadowProjection s_shadowProjection;

	/// <summary>
	/// Raised after the language changed and the texts were localized again.
	/// </summary>
	public static event Action OnChangeLanguage;

	static Settings()
	{
		LocalizationManager.OnLocalizeEvent += () => OnChangeLanguage?.Invoke();
	}

	public static EffectsSetting EffectsQuality { get; set; } = EffectsSetting.High;

	public static bool BloodEffects { get; set; } = true;

	public static LoadoutManager LoadoutManager
	{
		get
		{
			if (s_loadoutManager == null)
			{
				s_loadoutManager = new LoadoutManager();
				s_loadoutManager.LoadLoadouts();
			}
			return s_loadoutManager;
		}
	}

	/// <summary>
	/// Applies the game's graphics quality to the engine, undoing what a mod's lighting settings set.
	/// </summary>
	public static void SetGraphicsQualitySettings()
	{
		QualitySettings.shadowDistance = s_shadowDistance;
		QualitySettings.shadowCascades = s_shadowCascades;
		QualitySettings.shadowCascade2Split = s_shadowCascade2Split;
		QualitySettings.shadowCascade4Split = s_shadowCascade4Split;
		QualitySettings.shadowProjection = s_shadowProjection;
	}

	/// <summary>
	/// At start the localization's settings (the chosen language) are put in the game's saved
	/// preferences, and the game's graphics quality is taken.
	/// </summary>
	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
	private static void Initialize()
	{
		PersistentStorage.mStorage = new I2CustomPersistentStorage();
		// Each start reads the loadouts of its own saved preferences on first use.
		s_loadoutManager = null;

		s_shadowDistance = QualitySettings.shadowDistance;
		s_shadowCascades = QualitySettings.shadowCascades;
		s_shadowCascade2Split = QualitySettings.shadowCascade2Split;
		s_shadowCascade4Split = QualitySettings.shadowCascade4Split;
		s_shadowProjection = QualitySettings.shadowProjection;
	}
}
