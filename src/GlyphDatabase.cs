using System;
using Rewired;
using UnityEngine;

/// <summary>
/// The sprites that show the keys of the keyboard, looked up by key code. The scene's database
/// registers itself as Instance when it wakes.
/// </summary>
public class GlyphDatabase : MonoBehaviour
{
	[Serializable]
	public class KeyboardGlyph
	{
		public KeyboardKeyCode keyCode;
		public Sprite glyph;
	}

	[SerializeField]
	private KeyboardGlyph[] m_keyboardGlyphs = new KeyboardGlyph[0];

	public static GlyphDatabase Instance { get; private set; }

	private void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	/// <summary>
	/// The glyph of the key, or null when the database has none for it.
	/// </summary>
	public KeyboardGlyph GetKeyboardGlyph(KeyboardKeyCode keyCode)
	{
		foreach (KeyboardGlyph keyboardGlyph in m_keyboardGlyphs)
		{
			if (keyboardGlyph.keyCode == keyCode)
			{
				return keyboardGlyph;
			}
		}
		return null;
	}
}
