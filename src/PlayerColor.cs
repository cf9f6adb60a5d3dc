using System;
using UnityEngine;

/// <summary>
/// The colours of one player colour choice: the skin colours of the character and the colours
/// its name and scores are shown in. A value type: a copy can be shaded without touching the
/// colour it came from (as GameTeam does for its members).
/// </summary>
[Serializable]
public struct PlayerColor
{
    public Color skinColor1;
    public Color skinColor2;
    public Color uiColor;
    public Color textOutlineColor;
}
