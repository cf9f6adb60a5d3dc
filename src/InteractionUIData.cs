/*
 * Holds what an interaction dialog shows: an icon as both sprite and texture, a title, a
 * description and the button data.
 */
using UnityEngine;

public class InteractionUIData
{
    public Sprite icon;
    public Texture2D iconTex;
    public string title = "Title";
    /// <summary>
    /// Shown as a five-line text area in the Unity inspector.
    /// </summary>
    [Multiline(5)]
    public string description = "Lorem ipsum dolor sit amet, consectetur adipiscing elit. Nulla tincidunt bibendum lectus, id porta nulla. Vivamus molestie, dolor at tincidunt placerat, augue nunc fermentum quam, quis imperdiet ipsum enim quis purus.";
    public InteractionDialogueButtonData buttonData = new InteractionDialogueButtonData();
}
