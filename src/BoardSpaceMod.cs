/*
 * Sets up a custom board-space mod, which has no scene hierarchy and stores its settings as JSON.
 * Loading falls back to fresh settings when the file is missing or fails to parse, and a
 * successful parse reattaches the mod through SetMod.
 */
using ModSystem;
using ModSystem.Logic;
using System.IO;
using UnityEngine;

public class BoardSpaceMod : PummelMod
{
    public override PummelModType ModType => PummelModType.BoardSpace;

    public override string FolderName => "BoardSpaces";

    public override bool UsesHierarchy => false;

    protected BoardSpaceModSettings m_modSettings;

    public BoardSpaceMod(string path, ModLoadType loadType) : base(path, loadType)
    {
        m_metaData.ModType = (int)ModType;

        m_modSettings = new BoardSpaceModSettings(this);
    }

    public override ModSettings GetModSettings()
    {
        return m_modSettings;
    }

    public override void FinishTemplateSetup()
    {
        GetModName();
        base.FinishTemplateSetup();
    }

    public override ModLoadResult LoadModSpecificData()
    {
        if (File.Exists(ModSettingsFile))
        {
            if (ModDataReaderWriter.LoadObjectFromJson(ModSettingsFile, out m_modSettings) == ModLoadResult.Success)
            {
                m_modSettings.SetMod(this);
                return ModLoadResult.Success;
            }

            // Falls through to the default settings below, so a failed load still reports success.
            Debug.LogError("Failed loading Board Space settings");
        }

        m_modSettings = new BoardSpaceModSettings(this);

        return ModLoadResult.Success;
    }

    public override void SaveModSpecificData()
    {
        ModDataReaderWriter.SaveObjectToJson(ModSettingsFile, m_modSettings);
    }
}
