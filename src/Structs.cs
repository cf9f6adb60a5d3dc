/*
 * Defines plain data records: a player's cosmetic choices stored as one-byte ids (0 to 255), the
 * settings of one damage event, a debug mesh object's components, and one icon colour entry.
 */
using System;
using UnityEngine;

[Serializable]
public struct CosmeticLoadout {
    public string Name;
    public byte PreferredColorId;
    public byte SkinId;
    public byte HatId;
    public byte CapeId;
    public byte BodyExtraId;
    public byte TombstoneId;
    public byte VictoryAnimationId;
}

[Serializable]
public struct DamageInstance {
    public int damage;
    public bool hitAnim;
    public bool sound;
    public float volume;
    public Vector3 origin;
    public bool ragdoll;
    public float ragdollVel;
    public bool blood;
    public float bloodVel;
    public float bloodAmount;
    public string details;
    /// <summary>
    /// Serializers that honour NonSerialized skip killer, so after a round trip it is null while
    /// the other fields keep their values.
    /// </summary>
    [NonSerialized]
    public BoardPlayer killer;
    public bool removeKeys;
    public bool keepCactus;
}

public struct DebugObject {
    public GameObject game_obj;
    public MeshFilter filter;
    public MeshRenderer renderer;
    public Mesh mesh;
}

[Serializable]
public struct IconColorMapping {
    public Color Color;
    public Sprite Icon;
}
