// Part of the engine stand-in: Object.Instantiate, a copy of a GameObject tree (or of one asset) with references inside
// the tree pointed at the copies, in the way the engine's serializer copies: serialized fields of the game's types, all
// fields of the stand-ins' own types, no run-time listeners (delegates).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.StandIn
{
    internal static class ObjectCopier
    {
        private const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<Type, FieldInfo[]> s_fieldCache = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, bool> s_plainStructCache = new Dictionary<Type, bool>();
        private static readonly Assembly s_standInAssembly = typeof(Object).Assembly;

        private sealed class RefComparer : IEqualityComparer<object>
        {
            public static readonly RefComparer Instance = new RefComparer();
            public new bool Equals(object x, object y) { return ReferenceEquals(x, y); }
            public int GetHashCode(object obj) { return RuntimeHelpers.GetHashCode(obj); }
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original.m_destroyed)
                throw new ArgumentException("Instantiate was given no object to copy.");

            GameObject srcGo = original as GameObject;
            if (srcGo == null && original is Component)
                srcGo = ((Component)original).gameObject;

            if (srcGo != null)
            {
                GameObject clone = InstantiateTree(srcGo, parent, worldSpace, position, rotation, out Dictionary<object, object> map);
                if (original is GameObject)
                    return clone;
                return (Object)map[original];
            }

            ScriptableObject so = original as ScriptableObject;
            if (so != null)
            {
                ScriptableObject copy = ScriptableObject.CreateInstanceWithoutCallbacks(so.GetType());
                Dictionary<object, object> map = new Dictionary<object, object>(RefComparer.Instance);
                map[so] = copy;
                CopyObjectFields(so, copy, typeof(ScriptableObject), map);
                copy.name = so.name + "(Clone)";
                copy.hideFlags = so.hideFlags;
                ObjectLifecycle.AwakeScriptableObject(copy);
                return copy;
            }

            // Any other asset (mesh, material, texture …): a field-by-field copy.
            Object other = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
            other.AssignNewInstanceId();
            Dictionary<object, object> otherMap = new Dictionary<object, object>(RefComparer.Instance);
            otherMap[original] = other;
            CopyObjectFields(original, other, typeof(Object), otherMap);
            other.name = original.name + "(Clone)";
            other.hideFlags = original.hideFlags;
            return other;
        }

        private static GameObject InstantiateTree(GameObject srcGo, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation, out Dictionary<object, object> map)
        {
            map = new Dictionary<object, object>(RefComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            Vector3 srcWorldPos = srcGo.transform.position;
            Quaternion srcWorldRot = srcGo.transform.rotation;
            GameObject clone;
            ObjectLifecycle.BeginDefer();
            try
            {
                clone = CloneTree(srcGo, map, pairs);
                foreach (KeyValuePair<Component, Component> pair in pairs)
                    CopyComponent(pair.Key, pair.Value, map);
                clone.name = srcGo.name + "(Clone)";

                Transform t = clone.transform;
                if (parent != null && !parent.m_destroyed)
                {
                    t.m_parent = parent;
                    parent.m_children.Add(t);
                }
                if (position.HasValue)
                {
                    t.position = position.Value;
                    t.rotation = rotation ?? Quaternion.identity;
                }
                else if (parent == null || worldSpace)
                {
                    t.position = srcWorldPos;
                    t.rotation = srcWorldRot;
                }
            }
            finally
            {
                ObjectLifecycle.EndDefer();
            }
            return clone;
        }

        private static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject g = new GameObject(src.name);
            g.m_activeSelf = src.m_activeSelf;
            g.layer = src.layer;
            g.tag = src.tag;
            g.isStatic = src.isStatic;
            g.hideFlags = src.hideFlags;
            map[src] = g;

            Transform st = src.m_transform;
            if (st.GetType() != typeof(Transform))
                Transform.ReplaceTransform(g, st.GetType());
            Transform gt = g.m_transform;
            gt.m_localPosition = st.m_localPosition;
            gt.m_localRotation = st.m_localRotation;
            gt.m_localScale = st.m_localScale;
            map[st] = gt;
            pairs.Add(new KeyValuePair<Component, Component>(st, gt));

            foreach (Component c in src.m_components.ToArray())
            {
                if (c.m_destroyed || ReferenceEquals(c, st))
                    continue;
                Component cc = ComponentFactory.Create(c.GetType());
                cc.m_gameObject = g;
                Behaviour b = c as Behaviour;
                if (b != null)
                    ((Behaviour)cc).m_enabled = b.m_enabled;
                cc.hideFlags = c.hideFlags;
                g.m_components.Add(cc);
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
                ObjectLifecycle.OnComponentAdded(cc);
            }

            foreach (Transform child in st.m_children.ToArray())
            {
                if (child.m_destroyed)
                    continue;
                GameObject cg = CloneTree(child.m_gameObject, map, pairs);
                cg.m_transform.m_parent = gt;
                gt.m_children.Add(cg.m_transform);
            }
            return g;
        }

        private static void CopyComponent(Component src, Component dst, Dictionary<object, object> map)
        {
            Type stop = src is Transform ? typeof(Transform)
                : src is MonoBehaviour ? typeof(MonoBehaviour)
                : src is Behaviour ? typeof(Behaviour)
                : typeof(Component);
            CopyObjectFields(src, dst, stop, map);
        }

        // Copies the fields declared below 'stop' in the class chain, with serialization callbacks around it.
        private static void CopyObjectFields(object src, object dst, Type stop, Dictionary<object, object> map)
        {
            ISerializationCallbackReceiver before = src as ISerializationCallbackReceiver;
            if (before != null)
            {
                try { before.OnBeforeSerialize(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            for (Type t = src.GetType(); t != null && t != stop && t != typeof(object); t = t.BaseType)
                CopyDeclaredFields(src, dst, t, map, 0);
            ISerializationCallbackReceiver after = dst as ISerializationCallbackReceiver;
            if (after != null)
            {
                try { after.OnAfterDeserialize(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        private static FieldInfo[] FieldsToCopy(Type t)
        {
            lock (s_fieldCache)
            {
                FieldInfo[] cached;
                if (s_fieldCache.TryGetValue(t, out cached))
                    return cached;
                List<FieldInfo> list = new List<FieldInfo>();
                bool standIn = t.Assembly == s_standInAssembly;
                foreach (FieldInfo f in t.GetFields(InstanceFields))
                {
                    if (f.IsLiteral)
                        continue;
                    if (standIn || IsSerializedField(f))
                        list.Add(f);
                }
                cached = list.ToArray();
                s_fieldCache[t] = cached;
                return cached;
            }
        }

        private static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsNotSerialized)
                return false;
            if (f.IsDefined(typeof(SerializeReference), true))
                return true;
            if (f.IsInitOnly)
                return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
                return false;
            return IsSerializableType(f.FieldType, true);
        }

        private static bool IsSerializableType(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string))
                return true;
            if (typeof(Object).IsAssignableFrom(t))
                return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer)
                return false;
            if (t.IsArray)
                return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return allowCollection && IsSerializableType(t.GetGenericArguments()[0], false);
            if (t.Assembly == s_standInAssembly)
                return !t.IsInterface;
            if (t.IsInterface || t.IsAbstract)
                return false;
            if (IsFrameworkType(t))
                return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static bool IsFrameworkType(Type t)
        {
            if (t.Assembly == typeof(object).Assembly)
                return true;
            string name = t.Assembly.GetName().Name;
            return name.StartsWith("System", StringComparison.Ordinal) || name == "netstandard" || name == "mscorlib"
                || name.StartsWith("Newtonsoft", StringComparison.Ordinal);
        }

        private static void CopyDeclaredFields(object src, object dst, Type declaring, Dictionary<object, object> map, int depth)
        {
            bool standIn = declaring.Assembly == s_standInAssembly;
            foreach (FieldInfo f in FieldsToCopy(declaring))
            {
                object value = f.GetValue(src);
                // Listeners added at run time are not part of what the engine copies: keep the constructor's.
                if (value is Delegate)
                    continue;
                object copy;
                if (value == null)
                    copy = standIn ? null : NewEmptyValue(f);
                else
                    copy = CopyValue(value, map, depth + 1);
                try
                {
                    f.SetValue(dst, copy);
                }
                catch (Exception)
                {
                    // A field the copy cannot take (a type mismatch after remapping): keep the constructor's value.
                }
            }
        }

        // The engine's serializer never leaves a serialized array, list or plain class field null.
        private static object NewEmptyValue(FieldInfo f)
        {
            Type t = f.FieldType;
            if (f.IsDefined(typeof(SerializeReference), true))
                return null;
            if (t == typeof(string))
                return string.Empty;
            if (t.IsArray && t.GetArrayRank() == 1)
                return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return Activator.CreateInstance(t);
            if (t.IsClass && !typeof(Object).IsAssignableFrom(t) && !t.IsAbstract && IsSerializableType(t, false)
                && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                try { return Activator.CreateInstance(t, true); }
                catch (Exception) { return null; }
            }
            return null;
        }

        private static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null)
                return null;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || value is Type || value is Pointer)
                return value;
            Object uo = value as Object;
            if (!ReferenceEquals(uo, null))
            {
                object mapped;
                return map.TryGetValue(uo, out mapped) ? mapped : value;
            }
            if (value is Delegate)
                return null;
            if (t.IsValueType)
            {
                if (IsPlainStruct(t) || depth > 12)
                    return value;
                object boxed = RuntimeHelpers.GetUninitializedObject(t);
                foreach (FieldInfo f in t.GetFields(InstanceFields))
                {
                    if (!f.IsLiteral)
                        f.SetValue(boxed, CopyValue(f.GetValue(value), map, depth + 1));
                }
                return boxed;
            }
            // Here a list, array or plain serializable object reached twice is copied once, so
            // fields that share one instance still share the copy. This is unlike Unity, whose
            // serializer writes such values inline and gives each field its own separate copy.
            object existing;
            if (map.TryGetValue(value, out existing))
                return existing;
            if (depth > 12)
                return value;
            Array array = value as Array;
            if (array != null)
            {
                if (array.Rank != 1)
                    return array.Clone();
                Type element = t.GetElementType();
                Array copy = Array.CreateInstance(element, array.Length);
                map[value] = copy;
                if (element.IsPrimitive || element.IsEnum || (element.IsValueType && IsPlainStruct(element)))
                    Array.Copy(array, copy, array.Length);
                else
                {
                    for (int i = 0; i < array.Length; i++)
                        copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (t.IsGenericType)
            {
                Type def = t.GetGenericTypeDefinition();
                if (def == typeof(List<>))
                {
                    IList src = (IList)value;
                    IList copy = (IList)Activator.CreateInstance(t, src.Count);
                    map[value] = copy;
                    foreach (object item in src)
                    {
                        if (!(item is Delegate))
                            copy.Add(CopyValue(item, map, depth + 1));
                    }
                    return copy;
                }
                if (def == typeof(Dictionary<,>))
                {
                    IDictionary src = (IDictionary)value;
                    object comparer = t.GetProperty("Comparer").GetValue(value);
                    IDictionary copy = (IDictionary)Activator.CreateInstance(t, comparer);
                    map[value] = copy;
                    foreach (DictionaryEntry entry in src)
                        copy[CopyValue(entry.Key, map, depth + 1)] = CopyValue(entry.Value, map, depth + 1);
                    return copy;
                }
            }
            if (!IsFrameworkType(t) && (t.Assembly == s_standInAssembly || IsSerializableType(t, false)))
            {
                object copy;
                ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                try
                {
                    copy = ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
                }
                catch (Exception)
                {
                    copy = RuntimeHelpers.GetUninitializedObject(t);
                }
                map[value] = copy;
                ISerializationCallbackReceiver before = value as ISerializationCallbackReceiver;
                if (before != null)
                {
                    try { before.OnBeforeSerialize(); }
                    catch (Exception e) { Debug.LogException(e); }
                }
                for (Type c = t; c != null && c != typeof(object); c = c.BaseType)
                    CopyDeclaredFields(value, copy, c, map, depth);
                ISerializationCallbackReceiver after = copy as ISerializationCallbackReceiver;
                if (after != null)
                {
                    try { after.OnAfterDeserialize(); }
                    catch (Exception e) { Debug.LogException(e); }
                }
                return copy;
            }
            return value;
        }

        private static bool IsPlainStruct(Type t)
        {
            lock (s_plainStructCache)
            {
                bool plain;
                if (s_plainStructCache.TryGetValue(t, out plain))
                    return plain;
                s_plainStructCache[t] = true;
                plain = true;
                foreach (FieldInfo f in t.GetFields(InstanceFields))
                {
                    if (f.IsLiteral)
                        continue;
                    Type ft = f.FieldType;
                    if (ft.IsPrimitive || ft.IsEnum || ft.IsPointer)
                        continue;
                    if (ft.IsValueType && IsPlainStruct(ft))
                        continue;
                    plain = false;
                    break;
                }
                s_plainStructCache[t] = plain;
                return plain;
            }
        }
    }
}
