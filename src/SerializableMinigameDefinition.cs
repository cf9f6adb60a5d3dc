/*
 * Serializable copy of a MinigameDefinition. ExtractData stores the names, tokens, player counts
 * and input help, and turns the screenshot texture into its asset guid string. PopulateData writes
 * these back and resolves that guid into a texture.
 */
using System;
using UnityEngine;

[Serializable]
public class SerializableMinigameDefinition
{
    public string MinigameName = "Minigame";
    public string Description = "Minigame Description";
    public string MinigameNameToken = "MinigameName";
    public string DescriptionToken = "DescriptionName";
    public string ScreenshotTextureGuid;
    /// <summary>
    /// The default player range is 2 to 8.
    /// </summary>
    public int MinPlayers = 2;
    public int MaxPlayers = 8;
    public InputHelp InputHelp = new InputHelp();

    public void ExtractData(MinigameDefinition minigameDefinition)
        {
            this.MinigameName = minigameDefinition.minigameName;
            this.Description = minigameDefinition.description;
            this.MinigameNameToken = minigameDefinition.minigameNameToken;
            this.DescriptionToken = minigameDefinition.descriptionToken;
            
            ModAsset screenshotAsset = EditorSystem.Instance.GetAssetWithObject(minigameDefinition.screenshotTexture);
            // A screenshot with no matching editor asset gives a null guid.
            this.ScreenshotTextureGuid = screenshotAsset?.guid;
            this.MinPlayers = minigameDefinition.minPlayers;
            this.MaxPlayers = minigameDefinition.maxPlayers;
            this.InputHelp = minigameDefinition.inputHelp;
        }
        
        public void PopulateData(MinigameDefinition minigameDefinition)
        {
            minigameDefinition.minigameName = MinigameName;
            minigameDefinition.description = Description;
            minigameDefinition.minigameNameToken = MinigameNameToken;
            minigameDefinition.descriptionToken = DescriptionToken;
            
            // A null or empty guid skips both the guid and the texture, leaving the definition's
            // existing screenshot fields unchanged.
            if (ScreenshotTextureGuid != null && ScreenshotTextureGuid != "")
            {
                minigameDefinition.screenshotTextureGuid = ScreenshotTextureGuid;
                // The string is converted to a SerializableGuid for the lookup.
                SerializableGuid screenshotTextureGuid = ScreenshotTextureGuid;
                var screenshotAsset = WorkshopController.Instance.GetAssetWithGuid(screenshotTextureGuid);
                
                // An unknown guid leaves screenshotTexture as it was, even though
                // screenshotTextureGuid has already been updated above.
                if (screenshotAsset != null)
                {
                    minigameDefinition.screenshotTexture = (Texture2D)screenshotAsset.unityObjectAddressable;
                }
            }
            
            minigameDefinition.minPlayers = MinPlayers;
            minigameDefinition.maxPlayers = MaxPlayers;
            minigameDefinition.inputHelp = this.InputHelp;
        }
}
