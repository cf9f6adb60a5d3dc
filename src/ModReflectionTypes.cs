using System;
using System.Collections.Generic;
using System.IO;
using ModSystem.Logic;
using UnityEngine;

/// <summary>
/// Maps system types to the kinds the mod system can save, and reads and writes values of those
/// kinds in binary. Each value is written with the safety its caller asks for: Size puts the
/// byte count in front so a reader can skip it, SizeAndName also puts the member name first.
/// Scene and asset references are written as the guid of their ModAsset; the value classes of
/// mods (actions, triggers, animations …) as their type name and JSON.
/// </summary>
public static class ModReflectionTypes
{
    /// <summary>
    /// Kinds saved as the guid of the asset that holds them.
    /// </summary>
    private static readonly HashSet<ModReflectionType> ReferenceKinds = new HashSet<ModReflectionType>
    {
        ModReflectionType.GAMEOBJECT, ModReflectionType.TRANSFORM, ModReflectionType.RECTTRANSFORM, ModReflectionType.COMPONENT,
        ModReflectionType.MODSCRIPT, ModReflectionType.TEXTURE2D, ModReflectionType.MATERIAL, ModReflectionType.MESH,
        ModReflectionType.AUDIOCLIP, ModReflectionType.SHADER, ModReflectionType.AVATAR, ModReflectionType.ANIMATORCONTROLLER,
        ModReflectionType.PROP, ModReflectionType.PUMMELPREFAB, ModReflectionType.PUMMELVISUALSCRIPT,
    };

    /// <summary>
    /// Kinds saved as their type name and JSON.
    /// </summary>
    private static readonly HashSet<ModReflectionType> JsonKinds = new HashSet<ModReflectionType>
    {
        ModReflectionType.BOARDNODECONNECTION, ModReflectionType.SIMPLEMODHITACTION, ModReflectionType.SIMPLEANIMATION,
        ModReflectionType.SIMPLEANIMATIONLAYER, ModReflectionType.MODWEAPONINFO, ModReflectionType.MODLOGICTRIGGER,
        ModReflectionType.MODCOMPLEXFLOAT, ModReflectionType.MODACTION,
    };

    /// <summary>
    /// Exact GameObject, RectTransform and Transform checks come before the Component check, which
    /// would otherwise catch them as COMPONENT. Arrays and enums aren't mapped here; the read and
    /// write code handles them before calling this.
    /// </summary>
    public static ModReflectionType GetReflectionType(Type type)
    {
        // null and any unmapped type give None. None writes nothing and reads back as the type's
        // default.
        if (type == null) return ModReflectionType.None;
        if (type == typeof(void)) return ModReflectionType.VOID;
        if (type == typeof(bool)) return ModReflectionType.BOOL;
        if (type == typeof(byte)) return ModReflectionType.BYTE;
        if (type == typeof(int)) return ModReflectionType.INT;
        if (type == typeof(uint)) return ModReflectionType.UINT;
        if (type == typeof(float)) return ModReflectionType.FLOAT;
        if (type == typeof(double)) return ModReflectionType.DOUBLE;
        if (type == typeof(string)) return ModReflectionType.STRING;
        if (type == typeof(Vector2)) return ModReflectionType.VECTOR2;
        if (type == typeof(Vector3)) return ModReflectionType.VECTOR3;
        if (type == typeof(Vector4)) return ModReflectionType.VECTOR4;
        if (type == typeof(Quaternion)) return ModReflectionType.QUATERNION;
        if (type == typeof(Color)) return ModReflectionType.COLOR;
        if (type == typeof(Color32)) return ModReflectionType.COLOR32;
        if (type == typeof(Rect)) return ModReflectionType.RECT;
        if (type == typeof(LayerMask)) return ModReflectionType.LAYERMASK;
        if (type == typeof(AnimationCurve)) return ModReflectionType.ANIMATIONCURVE;
        if (type == typeof(ParticleSystem.MinMaxCurve)) return ModReflectionType.MINMAXCURVE;
        if (type == typeof(ParticleSystem.MinMaxGradient)) return ModReflectionType.MINMAXGRADIENT;
        if (type == typeof(ParticleSystem.Burst)) return ModReflectionType.BURST;
        if (type == typeof(SerializableGuid)) return ModReflectionType.SERIALIZABLEGUID;
        if (type == typeof(GameObject)) return ModReflectionType.GAMEOBJECT;
        if (type == typeof(RectTransform)) return ModReflectionType.RECTTRANSFORM;
        if (type == typeof(Transform)) return ModReflectionType.TRANSFORM;
        if (typeof(ModScriptReference).IsAssignableFrom(type)) return ModReflectionType.MODSCRIPT;
        if (typeof(Component).IsAssignableFrom(type)) return ModReflectionType.COMPONENT;
        if (typeof(Texture2D).IsAssignableFrom(type)) return ModReflectionType.TEXTURE2D;
        if (typeof(Material).IsAssignableFrom(type)) return ModReflectionType.MATERIAL;
        if (typeof(Mesh).IsAssignableFrom(type)) return ModReflectionType.MESH;
        if (typeof(AudioClip).IsAssignableFrom(type)) return ModReflectionType.AUDIOCLIP;
        if (typeof(Shader).IsAssignableFrom(type)) return ModReflectionType.SHADER;
        if (typeof(Avatar).IsAssignableFrom(type)) return ModReflectionType.AVATAR;
        if (typeof(RuntimeAnimatorController).IsAssignableFrom(type)) return ModReflectionType.ANIMATORCONTROLLER;
        // Prop and PummelProp are saved alike.
        if (typeof(Prop).IsAssignableFrom(type) || typeof(PummelProp).IsAssignableFrom(type)) return ModReflectionType.PROP;
        if (typeof(PummelPrefab).IsAssignableFrom(type)) return ModReflectionType.PUMMELPREFAB;
        if (typeof(PummelVisualScript).IsAssignableFrom(type)) return ModReflectionType.PUMMELVISUALSCRIPT;
        if (type == typeof(BoardNodeConnection)) return ModReflectionType.BOARDNODECONNECTION;
        if (type == typeof(SimpleModHitAction)) return ModReflectionType.SIMPLEMODHITACTION;
        if (typeof(ModSimpleAnimations.ModSimpleAnimation).IsAssignableFrom(type)) return ModReflectionType.SIMPLEANIMATION;
        if (type == typeof(SimpleAnimationLayer)) return ModReflectionType.SIMPLEANIMATIONLAYER;
        if (type == typeof(ModWeaponInfo)) return ModReflectionType.MODWEAPONINFO;
        if (typeof(ModLogicTrigger).IsAssignableFrom(type)) return ModReflectionType.MODLOGICTRIGGER;
        if (type == typeof(ModComplexFloat)) return ModReflectionType.MODCOMPLEXFLOAT;
        if (typeof(ModAction).IsAssignableFrom(type)) return ModReflectionType.MODACTION;
        return ModReflectionType.None;
    }

    /// <summary>
    /// Writes every property of obj in list order, each with its size in front.
    /// </summary>
    public static void WriteTypes(this BinaryWriter w, ReflectedProperty[] properties, object obj)
    {
        for (int i = 0; i < properties.Length; i++)
        {
            // Names aren't written, so readers rely on the same properties in the same order. A
            // removed or reordered property shifts every later one.
            WriteSized(w, properties[i].GetValue(obj), properties[i].SystemType, SafeSerialization.Size, properties[i].Name);
        }
    }

    /// <summary>
    /// Reads what WriteTypes wrote. A value that can't be read is skipped by its size and leaves
    /// the property as it was.
    /// </summary>
    public static void ReadTypes(this BinaryReader br, object obj, ReflectedProperty[] properties)
    {
        for (int i = 0; i < properties.Length; i++)
        {
            // After a failed read the stream is already at the next value, so the loop carries on.
            if (TryReadSized(br, properties[i].SystemType, SafeSerialization.Size, out object value))
            {
                properties[i].SetValue(obj, value);
            }
        }
    }

    /// <summary>
    /// Writes the member called name of obj (looked up on parentType) as a value of systemType.
    /// </summary>
    public static void WriteType(BinaryWriter w, object obj, string name, Type parentType, Type systemType, SafeSerialization safety)
    {
        // Built on every call, so each call looks the member up again.
        ReflectedProperty property = new ReflectedProperty { name = name };
        property.Initialize(parentType, systemType);
        WriteSized(w, property.GetValue(obj), systemType, safety, name);
    }

    public static void ReadType(BinaryReader br, object obj, string name, Type parentType, Type systemType, SafeSerialization safety)
    {
        ReflectedProperty property = new ReflectedProperty { name = name };
        property.Initialize(parentType, systemType);
        if (TryReadSized(br, systemType, safety, out object value))
        {
            property.SetValue(obj, value);
        }
    }

    /// <summary>
    /// Skips a value written with Size or SizeAndName safety.
    /// </summary>
    public static void SkipType(BinaryReader br, SafeSerialization safety)
    {
        // The name comes before the size, so it's read first. Calling this for a value written
        // with None misreads the stream.
        if (safety == SafeSerialization.SizeAndName)
        {
            br.ReadString();
        }
        int size = br.ReadInt32();
        br.BaseStream.Seek(size, SeekOrigin.Current);
    }

    private static void WriteSized(BinaryWriter w, object value, Type systemType, SafeSerialization safety, string name)
    {
        // No size in front, so a failed read can't be skipped and corrupts everything after it.
        if (safety == SafeSerialization.None)
        {
            WriteValue(w, value, systemType);
            return;
        }
        if (safety == SafeSerialization.SizeAndName)
        {
            w.Write(name);
        }
        // The value goes to its own buffer first so its byte count is known before it's written.
        // With Size, a float gives 4 then 4 bytes, 8 in all. With SizeAndName and name "speed", 6
        // more bytes come first: a 1-byte length and 5 characters.
        using (MemoryStream stream = new MemoryStream())
        using (BinaryWriter valueWriter = new BinaryWriter(stream))
        {
            WriteValue(valueWriter, value, systemType);
            // Flushed so Length counts everything written.
            valueWriter.Flush();
            w.Write((int)stream.Length);
            w.Write(stream.ToArray());
        }
    }

    private static bool TryReadSized(BinaryReader br, Type systemType, SafeSerialization safety, out object value)
    {
        // No size to recover with: a failure here propagates to the caller.
        if (safety == SafeSerialization.None)
        {
            value = ReadValue(br, systemType);
            return true;
        }
        if (safety == SafeSerialization.SizeAndName)
        {
            br.ReadString();
        }
        int size = br.ReadInt32();
        // Taken before the value is read, as the read moves the position.
        long end = br.BaseStream.Position + size;
        try
        {
            value = ReadValue(br, systemType);
            return true;
        }
        catch (Exception e)
        {
            Debug.LogError("Cannot read value of type " + systemType + ": " + e.Message);
            // The caller leaves the property as it was.
            value = null;
            return false;
        }
        finally
        {
            // Always lands at the value's recorded end: after success, failure, or a read shorter
            // or longer than what was written.
            br.BaseStream.Seek(end, SeekOrigin.Begin);
        }
    }

    /// <summary>
    /// Arrays are written as their length and then each element; enums as their int value.
    /// </summary>
    public static void WriteValue(BinaryWriter w, object value, Type systemType)
    {
        if (systemType.IsArray)
        {
            Array array = (Array)value;
            // A null array is written as length 0 and reads back as an empty array, not null.
            w.Write(array == null ? 0 : array.Length);
            for (int i = 0; array != null && i < array.Length; i++)
            {
                WriteValue(w, array.GetValue(i), systemType.GetElementType());
            }
            return;
        }
        if (systemType.IsEnum)
        {
            // An enum value outside int's range throws here. Reordering members changes what saved
            // data means.
            w.Write(Convert.ToInt32(value));
            return;
        }

        ModReflectionType kind = GetReflectionType(systemType);
        if (ReferenceKinds.Contains(kind))
        {
            // A destroyed Unity object compares equal to null and is written as null.
            w.WriteObject(value is UnityEngine.Object unityObject && unityObject == null ? null : value);
            return;
        }
        if (kind == ModReflectionType.BOARDNODECONNECTION && value != null)
        {
            // A board link is saved as a BoardNodeConnectionContainer, naming its node by the node's
            // asset guid, so a loaded copy of the board links to its own nodes.
            value = new BoardNodeConnectionContainer((BoardNodeConnection)value);
        }
        if (JsonKinds.Contains(kind))
        {
            // The runtime type goes first, so subclasses of actions and triggers come back as
            // themselves.
            w.Write(value == null ? "" : value.GetType().AssemblyQualifiedName);
            w.WriteJson(value);
            return;
        }

        switch (kind)
        {
            case ModReflectionType.BOOL: w.Write((bool)value); break;
            case ModReflectionType.BYTE: w.Write((byte)value); break;
            case ModReflectionType.INT: w.Write((int)value); break;
            case ModReflectionType.UINT: w.Write((uint)value); break;
            case ModReflectionType.FLOAT: w.Write((float)value); break;
            case ModReflectionType.DOUBLE: w.Write((double)value); break;
            // null is written as "" and reads back as "".
            case ModReflectionType.STRING: w.Write((string)value ?? ""); break;
            case ModReflectionType.VECTOR2: w.Write((Vector2)value); break;
            case ModReflectionType.VECTOR3: w.Write((Vector3)value); break;
            case ModReflectionType.VECTOR4: w.Write((Vector4)value); break;
            case ModReflectionType.QUATERNION: w.Write((Quaternion)value); break;
            case ModReflectionType.COLOR: w.Write((Color)value); break;
            case ModReflectionType.COLOR32:
                {
                    Color32 c = (Color32)value;
                    // Four bytes in r, g, b, a order.
                    w.Write(c.r); w.Write(c.g); w.Write(c.b); w.Write(c.a);
                }
                break;
            case ModReflectionType.RECT: w.Write((Rect)value); break;
            case ModReflectionType.LAYERMASK: w.Write(((LayerMask)value).value); break;
            // A null curve is written as an empty one.
            case ModReflectionType.ANIMATIONCURVE: w.Write(value as AnimationCurve ?? new AnimationCurve()); break;
            case ModReflectionType.MINMAXCURVE: w.Write((ParticleSystem.MinMaxCurve)value); break;
            case ModReflectionType.MINMAXGRADIENT:
                {
                    ParticleSystem.MinMaxGradient g = (ParticleSystem.MinMaxGradient)value;
                    w.Write((int)g.mode);
                    w.Write(g.colorMin);
                    w.Write(g.colorMax);
                    w.Write(g.gradientMin ?? new Gradient());
                    w.Write(g.gradientMax ?? new Gradient());
                }
                break;
            case ModReflectionType.BURST:
                {
                    ParticleSystem.Burst b = (ParticleSystem.Burst)value;
                    w.Write(b.time);
                    w.Write(b.count);
                    w.Write(b.cycleCount);
                    w.Write(b.repeatInterval);
                    w.Write(b.probability);
                }
                break;
            case ModReflectionType.SERIALIZABLEGUID: w.Write((string)(SerializableGuid)value); break;
            // Unmapped kinds write nothing, matching the default read, which consumes nothing.
            default:
                break;
        }
    }

    public static object ReadValue(BinaryReader br, Type systemType)
    {
        if (systemType.IsArray)
        {
            Type elementType = systemType.GetElementType();
            // The length comes first. A negative length makes CreateInstance throw, which a sized
            // read catches and skips.
            Array array = Array.CreateInstance(elementType, br.ReadInt32());
            for (int i = 0; i < array.Length; i++)
            {
                array.SetValue(ReadValue(br, elementType), i);
            }
            return array;
        }
        if (systemType.IsEnum)
        {
            // Any int is accepted, even one naming no member.
            return Enum.ToObject(systemType, br.ReadInt32());
        }

        ModReflectionType kind = GetReflectionType(systemType);
        if (ReferenceKinds.Contains(kind))
        {
            return ToReferenceType(br.ReadObject(), systemType);
        }
        if (JsonKinds.Contains(kind))
        {
            string typeName = br.ReadString();
            Type type = string.IsNullOrEmpty(typeName) ? null : Type.GetType(typeName);
            object value = br.ReadJson(type);
            if (value is BoardNodeConnectionContainer container)
            {
                value = container.GetConnection();
            }
            // Value types never come back as null, so setting them doesn't fail.
            return value == null && systemType.IsValueType ? Activator.CreateInstance(systemType) : value;
        }

        switch (kind)
        {
            case ModReflectionType.BOOL: return br.ReadBoolean();
            case ModReflectionType.BYTE: return br.ReadByte();
            case ModReflectionType.INT: return br.ReadInt32();
            case ModReflectionType.UINT: return br.ReadUInt32();
            case ModReflectionType.FLOAT: return br.ReadSingle();
            case ModReflectionType.DOUBLE: return br.ReadDouble();
            case ModReflectionType.STRING: return br.ReadString();
            case ModReflectionType.VECTOR2: return br.ReadVector2();
            case ModReflectionType.VECTOR3: return br.ReadVector3();
            case ModReflectionType.VECTOR4: return br.ReadVector4();
            case ModReflectionType.QUATERNION: return br.ReadQuaternion();
            case ModReflectionType.COLOR: return br.ReadColor();
            case ModReflectionType.COLOR32: return br.ReadColor32();
            case ModReflectionType.RECT: return br.ReadRect();
            case ModReflectionType.LAYERMASK: return br.ReadLayerMask();
            case ModReflectionType.ANIMATIONCURVE: return br.ReadAnimationCurve();
            case ModReflectionType.MINMAXCURVE: return br.ReadMinMaxCurve();
            case ModReflectionType.MINMAXGRADIENT:
                // Object initializers run in textual order, so these reads follow the write order:
                // mode, colorMin, colorMax, gradientMin, gradientMax.
                return new ParticleSystem.MinMaxGradient
                {
                    mode = (ParticleSystemGradientMode)br.ReadInt32(),
                    colorMin = br.ReadColor(),
                    colorMax = br.ReadColor(),
                    gradientMin = br.ReadGradient(),
                    gradientMax = br.ReadGradient(),
                };
            case ModReflectionType.BURST:
                // Same order as written: time, count, cycleCount, repeatInterval, probability.
                return new ParticleSystem.Burst
                {
                    time = br.ReadSingle(),
                    count = br.ReadMinMaxCurve(),
                    cycleCount = br.ReadInt32(),
                    repeatInterval = br.ReadSingle(),
                    probability = br.ReadSingle(),
                };
            case ModReflectionType.SERIALIZABLEGUID: return br.ReadSerializableGuid();
            default:
                return systemType.IsValueType ? Activator.CreateInstance(systemType) : null;
        }
    }

    /// <summary>
    /// ReadObject gives the asset's Unity object, which for scene objects is the component that the
    /// behaviour wraps: this turns it into the GameObject, Transform or component asked for.
    /// </summary>
    private static object ToReferenceType(object obj, Type systemType)
    {
        // Already the asked type, so it's returned as is.
        if (obj == null || systemType.IsInstanceOfType(obj))
        {
            return obj;
        }
        if (obj is Component component)
        {
            if (systemType == typeof(GameObject)) return component.gameObject;
            // null when the GameObject has no component of that type.
            if (typeof(Component).IsAssignableFrom(systemType)) return component.GetComponent(systemType);
        }
        if (obj is GameObject gameObject && typeof(Component).IsAssignableFrom(systemType))
        {
            return gameObject.GetComponent(systemType);
        }
        // Any other mismatch reads as null.
        return null;
    }
}
