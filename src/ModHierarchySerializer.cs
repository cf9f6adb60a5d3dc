/*
 * Writes a Transform subtree to a binary stream and rebuilds it from one. Both directions run the
 * same three passes in the same order: a version header, the GameObject tree depth-first, the
 * component list of each object, then the reflected property values of each component. The static
 * lists m_tempGameObjects and m_tempBehaviours carry the visit order from one pass to the next, so
 * values are matched to components by position alone. The version that LoadVersion reads is kept
 * in static fields and decides which fields the hierarchy pass expects; a nested save or load
 * would overwrite all of this shared state.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class ModHierarchySerializer : MonoBehaviour
{
    /// <summary>
    /// Scratch lists shared by SaveTransform and LoadTransform; each is cleared just before the
    /// pass that fills it.
    /// </summary>
    private static List<GameObject> m_tempGameObjects = new List<GameObject>();
    private static List<ModBehaviour> m_tempBehaviours = new List<ModBehaviour>();

    private static readonly string Identifier = "PMH";
    private static readonly ushort MajorVersion = 1;
    private static readonly ushort MinorVersion = 0;

    /// <summary>
    /// Version of the stream being loaded, set by LoadVersion; 0.0 stands for a stream written
    /// without a header.
    /// </summary>
    private static ushort m_curMajorVersion = 0;
    private static ushort m_curMinorVersion = 0;

    /// <summary>
    /// Raised only while LoadComponentValues is reading property values.
    /// </summary>
    public static bool SettingPropertiesFromLoad = false;
    public static bool IsLoadingPrefabs = false;

    /// <summary>
    /// Compares against the loaded version; with 1.0 loaded, IsVersionGreater(0, 0) is true, while
    /// a headerless 0.0 stream gives false.
    /// </summary>
    private static bool IsVersionLower(ushort major, ushort minor) => m_curMajorVersion < major || (m_curMajorVersion == major && m_curMinorVersion < minor);
    private static bool IsVersionEqual(ushort major, ushort minor) => m_curMajorVersion == major && m_curMinorVersion == minor;
    private static bool IsVersionGreater(ushort major, ushort minor) => m_curMajorVersion > major || (m_curMajorVersion == major && m_curMinorVersion > minor);
    private static bool IsVersionGreaterOrEqual(ushort major, ushort minor) => IsVersionEqual(major, minor) || IsVersionGreater(major, minor);

    /// <summary>
    /// Header order is identifier string, major, minor; LoadVersion reads them back in exactly this
    /// order.
    /// </summary>
    public static void SaveVersion(BinaryWriter w)
    {
        w.Write(Identifier);
        w.Write(MajorVersion);
        w.Write(MinorVersion);
    }

    /// <summary>
    /// Components are written after the whole tree, and values after all components, because each
    /// pass needs the complete list built by the one before.
    /// </summary>
    public static void SaveTransform(BinaryWriter w, Transform t, bool ignoreRoot = false, bool ignoreChildren = false)
    {
        SaveVersion(w);
        m_tempGameObjects.Clear();
        SaveHierarchy(m_tempGameObjects, w, t, ignoreRoot, ignoreChildren);
        m_tempBehaviours.Clear();
        SaveComponents(m_tempGameObjects, m_tempBehaviours, w);
        SaveComponentValues(m_tempBehaviours, w);
    }

    // GameObject Hierarchy

    public static void SaveHierarchy(List<GameObject> gameObjects, BinaryWriter w, Transform t, bool ignoreRoot = false, bool ignoreChildren = false)
    {
        // Per-object record is name, activeSelf, layer, tag, in the order LoadHierarchy reads
        // them; objects are added to the list in pre-order.
        if (!ignoreRoot)
        {
            gameObjects.Add(t.gameObject);
            w.Write(t.gameObject.name);
            w.Write(t.gameObject.activeSelf);
            w.Write(t.gameObject.layer);
            w.Write(t.gameObject.tag);
        }
        if (!ignoreChildren)
        {
            // Objects that EditorSystem hides are written as childless; the cast keeps only the
            // low 16 bits of the child count.
            ushort childCount = (ushort)(EditorSystem.ShouldHideChildGameObjects(t) ? 0 : t.childCount);
            w.Write(childCount);
            for (int i = 0; i < childCount; i++)
            {
                // Children always recurse with both flags false, so the flags only affect the top
                // call.
                SaveHierarchy(gameObjects, w, t.GetChild(i));
            }
        }
    }

    public static void SaveComponents(List<GameObject> gameObjects, List<ModBehaviour> behaviours, BinaryWriter w)
    {
        for (int i = 0; i < gameObjects.Count; i++)
        {
            // Only components whose type ModReflectionSystem knows are saved.
            ModBehaviour[] components = gameObjects[i].gameObject.GetComponents<ModBehaviour>();
            List<ModBehaviour> list = new List<ModBehaviour>();
            for (int j = 0; j < components.Length; j++)
            {
                if (ModReflectionSystem.GetType(components[j].GetType()) != null)
                {
                    list.Add(components[j]);
                }
            }

            // On a prefab instance only ModPrefabInstance and ModTransform are kept; walking
            // backwards keeps the remaining indices valid during RemoveAt.
            if (list.Any((ModBehaviour item) => item.GetType() == typeof(ModPrefabInstance)))
            {
                for (int i2 = list.Count - 1; i2 >= 0; i2--)
                {
                    Type type = list[i2].GetType();
                    if (type != typeof(ModPrefabInstance) && type != typeof(ModTransform))
                    {
                        list.RemoveAt(i2);
                    }
                }
            }

            // Higher savePriority sorts first; List.Sort is not stable, so equal priorities keep
            // no guaranteed order.
            list.Sort(delegate (ModBehaviour a, ModBehaviour b)
            {
                ModBehaviourLoadPriority savePriority = ModReflectionSystem.GetType(a.GetType()).savePriority;
                ModBehaviourLoadPriority savePriority2 = ModReflectionSystem.GetType(b.GetType()).savePriority;
                if (savePriority == savePriority2)
                {
                    return 0;
                }
                return (savePriority > savePriority2) ? (-1) : 1;
            });

            // Every saved object needs a ModTransform, whose guid heads the record, followed by
            // the count and a type name, guid and enabled flag per component.
            ModTransform component = gameObjects[i].GetComponent<ModTransform>();
            w.Write(component.guid);
            w.Write(list.Count);
            for (int j = 0; j < list.Count; j++)
            {
                w.Write(list[j].GetType().ToString());
                w.Write(list[j].guid);
                w.Write(list[j].enabled);
            }
            
            // Appended in written order so the value pass lines up with the component records on
            // load.
            behaviours.AddRange(list);
        }
    }

    public static void SaveComponentValues(List<ModBehaviour> behaviours, BinaryWriter w)
    {
        for (int i = 0; i < behaviours.Count; i++)
        {
            // OnBeforeSerialize runs before the properties of that component are written.
            behaviours[i].OnBeforeSerialize();

            ModReflectedType reflectedType = ModReflectionSystem.GetType(behaviours[i].GetType());
            ModReflectionTypes.WriteTypes(w, reflectedType.properties, behaviours[i]);
        }
    }

    public static void LoadVersion(BinaryReader br)
    {
        string identifier = br.ReadString();
        if (string.IsNullOrEmpty(identifier) || !identifier.Equals(ModHierarchySerializer.Identifier))
        {
            // Without the identifier the stream is rewound to its start and read as version 0.0,
            // so a headerless stream must begin at position 0.
            br.BaseStream.Seek(0, SeekOrigin.Begin);
            m_curMajorVersion = 0;
            m_curMinorVersion = 0;
            return;
        }
        m_curMajorVersion = br.ReadUInt16();
        m_curMinorVersion = br.ReadUInt16();
    }

    /// <summary>
    /// Mirrors SaveTransform; returns the root object, or null when ignoreRoot is set.
    /// </summary>
    public static GameObject LoadTransform(BinaryReader br, Transform t, bool ignoreRoot = false, bool ignoreChildren = false)
    {
        LoadVersion(br);

        m_tempGameObjects.Clear();
        GameObject rootGameObject = LoadHierarchy(m_tempGameObjects, br, t, ignoreRoot, ignoreChildren);
        m_tempBehaviours.Clear();

        LoadComponents(m_tempGameObjects, m_tempBehaviours, br);

        if (ModBehaviourMonitor.Instance != null)
        {
            // Behaviours are refreshed after components exist but before values are applied.
            ModBehaviourMonitor.Instance.UpdateBehaviours();
        }
        LoadComponentValues(m_tempBehaviours, br);

        return rootGameObject;
    }

    // GameObject Hierarchy

    public static GameObject LoadHierarchy(List<GameObject> gameObjects, BinaryReader br, Transform t, bool ignoreRoot = false, bool ignoreChildren = false)
    {
        GameObject rootGameObject = null;
        if (!ignoreRoot)
        {
            // With ignoreChildren and a non-null t, t's own object is overwritten in place;
            // otherwise a fresh GameObject is created.
            rootGameObject = t != null & ignoreChildren ? t.gameObject : new GameObject();
            gameObjects.Add(rootGameObject);
            rootGameObject.name = br.ReadString();
            rootGameObject.SetActive(br.ReadBoolean());
            rootGameObject.layer = br.ReadInt32();
            // The tag field is only present in streams newer than 0.0.
            if (IsVersionGreater(0, 0))
            {
                rootGameObject.tag = br.ReadString();
            }
            if (!ignoreChildren)
            {
                // The new object goes under t and then becomes the parent for the children read
                // next.
                rootGameObject.transform.parent = t;
                t = rootGameObject.transform;
            }
        }
        if (!ignoreChildren)
        {
            ushort childCount = br.ReadUInt16();
            for (int i = 0; i < childCount; i++)
            {
                // Each child recurses with default flags, so it always gets a new GameObject
                // parented under t.
                LoadHierarchy(gameObjects, br, t);
            }
        }
        
        return rootGameObject;
    }

    public static void LoadComponents(List<GameObject> gameObjects, List<ModBehaviour> behaviours, BinaryReader br)
    {
        for (int i = 0; i < gameObjects.Count; i++)
        {
            SerializableGuid guid = br.ReadString();
            if (gameObjects[i] != null)
            {
                // Counts entries per type so the nth record of a type maps to the nth existing
                // component of it; two ModX records give positions 0 and 1.
                Dictionary<Type, int> types = new Dictionary<Type, int>();
                List<ModBehaviour> toDestroy = new List<ModBehaviour>();
                
                // Every existing component starts as a candidate for removal; the ones reused
                // below are taken off the list.
                ModBehaviour[] components = gameObjects[i].GetComponents<ModBehaviour>();
                for (int j = 0; j < components.Length; j++)
                {
                    toDestroy.Add(components[j]);
                }

                int componentCount = br.ReadInt32();
                for (int j = 0; j < componentCount; j++)
                {
                    string typeName = br.ReadString();
                    Type type = Type.GetType(typeName);
                    if (type == null)
                    {   
                        // Types renamed since saving are found through their
                        // ModPreviouslySerializedAs name.
                        type = TryGetPreviousSerializedType(typeName);
                    }
                    if (type != null && !IsSerializableComponentType(type))
                    {
                        type = null;
                    }
                    // Guid and enabled are read before an unknown type is skipped, keeping the
                    // stream aligned with the next record.
                    string componentGuid = br.ReadString();
                    bool componentEnabled = br.ReadBoolean();
                    if (type == null)
                    {
                        Debug.LogError("Unknown component type: " + typeName);
                        continue;
                    }
                    
                    int index = 1;
                    if (types.ContainsKey(type))
                    {
                        types[type] += 1;
                        index = types[type];
                    }
                    else
                    {
                        types.Add(type, 1);
                    }

                    try
                    {
                        // The 1-based count becomes the zero-based occurrence passed on.
                        ModBehaviour modBehaviour = (ModBehaviour)(gameObjects[i].GetOrAddComponent(type, index - 1));
                        behaviours.Add(modBehaviour);
                        modBehaviour.guid = componentGuid;
                        modBehaviour.enabled = componentEnabled;
                        // A reused component keeps its setup; only newly added ones get
                        // SetupComponents.
                        if (toDestroy.Contains(modBehaviour))
                        {
                            toDestroy.Remove(modBehaviour);
                        }   
                        else
                        {
                            modBehaviour.SetupComponents();
                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError("Exception: " + ex.Message + "\n" + ex.StackTrace);
                    }
                }
                // Leftover components not named in the stream are destroyed, except ModTransform,
                // which every object keeps.
                for (int j = 0; j < toDestroy.Count; j++)
                {
                    if (toDestroy[j].GetType() != typeof(ModTransform))
                        Destroy(toDestroy[j]);
                }
            }
        }
    }

    private static bool IsSerializableComponentType(Type type)
    {
        // Requires both a ModBehaviour subclass and a type registered with ModReflectionSystem.
        return typeof(ModBehaviour).IsAssignableFrom(type) && ModReflectionSystem.GetType(type) != null;
    }

    public static Type TryGetPreviousSerializedType(string name)
    {
        // Scans every type of every loaded assembly on each call; the first match wins, and null
        // is returned when none matches.
        IEnumerable<Type> getType = (from a in AppDomain.CurrentDomain.GetAssemblies().SelectMany(assembly => assembly.GetTypes(), (Assembly assembly, Type type) => new
        {
            assembly,
            type
        })
                                     where a.type.IsDefined(typeof(ModPreviouslySerializedAs)) && ((ModPreviouslySerializedAs)a.type.GetCustomAttribute(typeof(ModPreviouslySerializedAs))).TypeName == name
                                     select a).Select(a => a.type);
        if (getType != null && getType.Count() > 0) return getType.ElementAt(0);
        return null;
    }

    public static void LoadComponentValues(List<ModBehaviour> behaviours, BinaryReader br)
    {
        // The flag stays raised across all components and is lowered after the last one.
        ModHierarchySerializer.SettingPropertiesFromLoad = true;
        for (int i = 0; i < behaviours.Count; i++)
        {
            ModReflectedType reflectedType = ModReflectionSystem.GetType(behaviours[i].GetType());
            ModReflectionTypes.ReadTypes(br, behaviours[i], reflectedType.properties);
            // OnAfterDeserialize runs as soon as that component's own properties are read.
            behaviours[i].OnAfterDeserialize();
        }
        ModHierarchySerializer.SettingPropertiesFromLoad = false;
    }
}
