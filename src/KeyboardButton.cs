/*
 * Key of the lobby's on-screen keyboard: shows the glyph for its assigned key and reports that key
 * to its lobby slot when clicked.
 */
using UnityEngine;
using Rewired;
using UnityEngine.UI;

public class KeyboardButton : MonoBehaviour
{
    public Image glyph;
    private KeyboardKeyCode keyCode;

    private UIMultiplayerLobbySlot slot;

    public void Setup(KeyboardKeyCode keyCode, UIMultiplayerLobbySlot slot)
    {
        this.keyCode = keyCode;
        this.slot = slot;
        glyph.sprite = GlyphDatabase.Instance.GetKeyboardGlyph(keyCode).glyph;
    }

    public void OnClick()
    {
        slot.KeyboardPress(keyCode);
    }
}
