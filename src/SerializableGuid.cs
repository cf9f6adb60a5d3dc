using System;
using UnityEngine;

/// <summary>
/// A Guid that the engine's serializer can save: it is kept as its string form. Converts to and
/// from string and Guid, compares by value and can be used as a dictionary key.
/// </summary>
[Serializable]
public struct SerializableGuid : IEquatable<SerializableGuid>, IComparable<SerializableGuid>, ISerializationCallbackReceiver
{
    public static readonly SerializableGuid Empty = new SerializableGuid(Guid.Empty);

    /// <summary>
    /// Only the string is saved. Guid parses it on every read, so equality, hashing and comparison
    /// each parse.
    /// </summary>
    [SerializeField] private string m_value;

    [NonSerialized] public Action OnAfterDeserializeCallback;

    public SerializableGuid(Guid guid)
    {
        m_value = guid.ToString();
        OnAfterDeserializeCallback = null;
    }

    public static SerializableGuid NewGuid()
    {
        return new SerializableGuid(Guid.NewGuid());
    }

    /// <summary>
    /// A null or empty string, as in default(SerializableGuid), reads as Guid.Empty, so the default
    /// equals Empty. Guid.Parse throws FormatException on a string that is not a Guid.
    /// </summary>
    public Guid Guid => string.IsNullOrEmpty(m_value) ? Guid.Empty : Guid.Parse(m_value);

    public override string ToString()
    {
        return string.IsNullOrEmpty(m_value) ? Guid.Empty.ToString() : m_value;
    }

    /// <summary>
    /// Comparing parsed Guids makes strings that differ only in letter case or format equal.
    /// </summary>
    public bool Equals(SerializableGuid other) => Guid == other.Guid;
    public override bool Equals(object obj) => obj is SerializableGuid other && Equals(other);
    public override int GetHashCode() => Guid.GetHashCode();
    public int CompareTo(SerializableGuid other) => Guid.CompareTo(other.Guid);

    public static bool operator ==(SerializableGuid a, SerializableGuid b) => a.Equals(b);
    public static bool operator !=(SerializableGuid a, SerializableGuid b) => !a.Equals(b);

    public static implicit operator SerializableGuid(string value) => new SerializableGuid(string.IsNullOrEmpty(value) ? Guid.Empty : Guid.Parse(value));
    public static implicit operator string(SerializableGuid guid) => guid.ToString();
    public static implicit operator SerializableGuid(Guid guid) => new SerializableGuid(guid);
    public static implicit operator Guid(SerializableGuid guid) => guid.Guid;

    public void OnBeforeSerialize() { }

    public void OnAfterDeserialize()
    {
        OnAfterDeserializeCallback?.Invoke();
    }
}
