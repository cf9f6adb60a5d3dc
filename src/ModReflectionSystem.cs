/*
 * Scans the executing assembly once for types carrying ModSerialized and turns each into a
 * ModReflectedType that copies its attribute settings. A second pass gives every registered type
 * its savable properties. The addable types are then placed into a folder tree for the editor.
 * Types are kept both in a map keyed by the attributed type and in an ordered list with
 * ModTransform first. The lookups read this shared static state, so Initialize has to run before
 * them to return anything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VisualScripting;
using System.Reflection;
using Rewired;

public static class ModReflectionSystem
{
    /// <summary>
    /// Discovery order, except that ModTransform is moved to index 0. TypeCount and GetType(int)
    /// index into this list.
    /// </summary>
    private static List<ModReflectedType> m_typesList = new List<ModReflectedType>();    
    /// <summary>
    /// Keyed by the attributed (system) type. Lookups by runtimeType scan the entries instead.
    /// </summary>
    private static Dictionary<Type, ModReflectedType> m_typesMap = new Dictionary<Type, ModReflectedType>();
    private static FilterFolder m_reflectedTypesRootFolder;
    private static  bool initialized = false;

    public static FilterFolder ReflectedTypesRootFolder => m_reflectedTypesRootFolder;
    public static int TypeCount
    {
        get
        {
            return m_typesList.Count;
        }
    }
    

    /// <summary>
    /// The flag is set before the scan starts, so a repeated call returns at once, even one made
    /// while the scan is still running.
    /// </summary>
    public static void Initialize()
    {
        if (initialized)
        {
            return;
        }

        initialized = true;

        SearchForReflectionTypes();
    }



    /// <summary>
    /// Linear scan on runtimeType, which differs from the systemType key that IsTypeReflected and
    /// GetType(Type) use.
    /// </summary>
    public static bool IsRuntimeTypeReflected(Type type)
    {
        foreach (var typePair in m_typesMap)
        {
            if(typePair.Value.runtimeType == type)
            {                
                return true;
            }
        }
        
        return false;
    }

    public static bool IsTypeReflected(Type type)
    {
        UnityEngine.Debug.LogError("Test: " + type.ToString() + " - " + m_typesMap.Count.ToString() + " - " + m_typesMap.ContainsKey(type).ToString());

        return m_typesMap.ContainsKey(type);
    }

    public static ModReflectedType GetType(Type type)
    {
        if (m_typesMap.ContainsKey(type))
        {
            return m_typesMap[type];
        }

        return null;
    }

    /// <summary>
    /// Returns the first match in list order, so ModTransform wins if several types share a
    /// runtimeType.
    /// </summary>
    public static ModReflectedType GetReflectedType(Type type)
    {
        for(int i = 0; i < m_typesList.Count; i++)
        {
            if(m_typesList[i].runtimeType == type)
            {
                return m_typesList[i];
            }
        }

        

        return null;
    }

    /// <summary>
    /// No bounds check: an index outside 0..TypeCount-1 throws ArgumentOutOfRangeException.
    /// </summary>
    public static ModReflectedType GetType(int index)
    {
        return m_typesList[index];
    }

    /// <summary>
    /// Gathers instance properties, drops repeats and those without a public getter, then keeps the
    /// ones whose type is savable. A member counts as savable if its type, or its element type for
    /// an array, maps to a ModReflectionType, or is an enum or flags type. Members marked ModIgnore
    /// are skipped without a log; other unsupported ones are logged.
    /// </summary>
    public static List<ReflectedProperty> GetReflectedProperties(Type type)
    {
        List<PropertyInfo> props = new List<PropertyInfo>(type.GetProperties(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public));

        if (type.IsSubclassOf(typeof(ModBehaviour)))
        {
            props.AddRange(typeof(ModBehaviour).GetProperties(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public));
        }

        // Keeps each property once, where it is first declared: overrides and inherited copies are
        // dropped (ModBehaviour's own come from the list added above), and so are properties
        // without a public getter.
        for (int i = 0; i < props.Count;)
        {
            var method = props[i].GetGetMethod();
            // Example: a property declared on ModBehaviour shows up in the subclass's list with
            // ReflectedType set to the subclass. Its base definition is declared on ModBehaviour,
            // so it is removed there. The copy taken from ModBehaviour's own list matches and
            // stays.
            if (method == null || method.GetBaseDefinition().DeclaringType != props[i].ReflectedType)
                props.RemoveAt(i);
            else
                i++;
        }


        List<ReflectedProperty> reflectedProperties = new List<ReflectedProperty>();

        for (int i = 0; i < props.Count; i++)
        {
            var attrib = props[i].GetCustomAttributes(typeof(ModIgnore), true);
            ReflectedProperty reflectedProp = new ReflectedProperty();
            reflectedProp.name = props[i].Name;
            reflectedProp.Initialize(type);

            // Arrays are judged by their element type, so an int[] member counts as savable
            // whenever int does.
            Type baseType = reflectedProp.IsArray ? reflectedProp.ElementType : reflectedProp.SystemType;

            if ( attrib.Length == 0)
            {
                if (ModReflectionTypes.GetReflectionType(baseType) != ModReflectionType.None || reflectedProp.IsEnum || reflectedProp.IsFlags)
                {
                    reflectedProperties.Add(reflectedProp);
                }
                else
                {
                    Debug.LogError("Cannot Save/Load: " + reflectedProp.name + " | BaseType: " + type + " | Property Type: " + reflectedProp.SystemType);
                }
            }

        }
        return reflectedProperties;

    }

    /// <summary>
    /// Works like GetReflectedProperties but over fields. Repeats are not removed, no getter check
    /// applies, and unsupported fields are dropped without a log. Each kept field gets a freshly
    /// initialized ReflectedProperty.
    /// </summary>
    public static List<ReflectedProperty> GetReflectedFields(Type type)
    {
        List<FieldInfo> props = new List<FieldInfo>(type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public));

        if (type.IsSubclassOf(typeof(ModBehaviour)))
        {
            props.AddRange(typeof(ModBehaviour).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public));
        }

        List<ReflectedProperty> reflectedProperties = new List<ReflectedProperty>();

        for (int i = 0; i < props.Count; i++)
        {
            var attrib = props[i].GetCustomAttributes(typeof(ModIgnore), true);
            ReflectedProperty reflectedProp = new ReflectedProperty();
            reflectedProp.name = props[i].Name;
            reflectedProp.Initialize(type);

            Type baseType = reflectedProp.IsArray ? reflectedProp.ElementType : reflectedProp.SystemType;

            if (attrib.Length == 0)
            {
                if(ModReflectionTypes.GetReflectionType(baseType) != ModReflectionType.None || reflectedProp.IsEnum || reflectedProp.IsFlags)
                {
                    ReflectedProperty reflectedProp2 = new ReflectedProperty();
                    reflectedProp2.name = props[i].Name;
                    reflectedProp2.Initialize(type);
                    reflectedProperties.Add(reflectedProp2);
                }
            }                                        
        }
        return reflectedProperties;
        
    }

    /// <summary>
    /// Registers types in a first pass and fills their properties in a second. The folder tree is
    /// built last, from the finished list.
    /// </summary>
    private static void SearchForReflectionTypes()
    {
        System.Type[] allTypes = null;

        try
        {
            // If loading fails the loader errors get logged, and the loop below goes on with the
            // types that did load.
            allTypes = System.Reflection.Assembly.GetExecutingAssembly().GetTypes();
        }
        catch (System.Reflection.ReflectionTypeLoadException e)
        {
            // Types that failed to load appear as null entries in e.Types and are left out here.
            allTypes = Array.FindAll(e.Types, t => t != null);
            foreach (Exception ex in e.LoaderExceptions)
            {
                Debug.LogError(ex.Message);
            }
        }

        foreach (var type in allTypes)
        {
            // Passing false means the attribute must sit on the type itself, so subclasses of a
            // marked type are not picked up unless marked too. Only the first attribute instance
            // is read.
            var reflectionTypeAttrib = type.GetCustomAttributes(typeof(ModSerialized), false);

            if (reflectionTypeAttrib.Length > 0)
            {

                ModSerialized modSerialized = (ModSerialized)reflectionTypeAttrib[0];

                // Without the attribute, inspectorType stays typeof(int), so only hasInspector
                // tells whether an inspector was declared. The gizmo fields below follow the same
                // pattern.
                var inspectorType = typeof(int);
                bool hasInspector = false;

                var inspectorAttrib = type.GetCustomAttributes(typeof(ModCustomInspector), false);
                if (inspectorAttrib.Length > 0)
                {
                    var inspectorT = (ModCustomInspector)inspectorAttrib[0];
                    hasInspector = true;
                    inspectorType = inspectorT.inspectorType;
                }

                var gizmoType = typeof(int);
                bool hasGizmo = false;
                bool gizmoConst = false;
                bool drawChild = false;
                var gizmoAttrib = type.GetCustomAttributes(typeof(ModCustomGizmo), false);
                if (gizmoAttrib.Length > 0)
                {
                    var gizmoT = (ModCustomGizmo)gizmoAttrib[0];
                    hasGizmo = true;
                    gizmoType = gizmoT.gizmoType;
                    gizmoConst = gizmoT.constant;
                    drawChild = gizmoT.drawChildGizmo;

                }

                var quadGizmoAttrib = type.GetCustomAttributes(typeof(ModQuadGizmo), false);
                int priority = 0;
                if (quadGizmoAttrib.Length > 0)
                {
                    priority = ((ModQuadGizmo)quadGizmoAttrib[0]).priority;
                }



                bool disallowMulti = false;
                if(type.GetCustomAttributes(typeof(DisallowMultipleComponent), false).Length > 0)
                {
                    disallowMulti = true;
                }

                bool baseDisallowMulti = false;
                // Only the direct base type is checked; an attribute further up the chain is not
                // seen here.
                if (type.BaseType.GetCustomAttributes(typeof(DisallowMultipleComponent), false).Length > 0)
                {
                    baseDisallowMulti = true;
                }

                ModReflectedType reflectedType = new ModReflectedType
                {
                    name = type.Name,
                    uiIcon = modSerialized.uiIcon,
                    folder = modSerialized.folder,
                    iconColor = modSerialized.iconColor,
                    uiName = modSerialized.uiName,
                    addable = modSerialized.addable,
                    savePriority = modSerialized.savePriority,
                    runtimeType = modSerialized.runtimeType,
                    disallowMultipleComponent = disallowMulti,
                    baseClassDisallowMultipleComponents = baseDisallowMulti,

                    systemType = type,

                    inspectorType = inspectorType,
                    hasInspector = hasInspector,

                    gizmoType = gizmoType,
                    hasGizmo = hasGizmo,
                    constantGizmo = gizmoConst,
                    drawChildGizmo = drawChild,

                    hasQuadGizmo = quadGizmoAttrib.Length > 0,
                    quadGizmoPriority = priority,


                    modTypeFlags = modSerialized.modTypeFlags,
                    supportsChildren = modSerialized.supportsChildren
                };

                AddReflectionType(reflectedType);

            }
        }

        // Each type's properties are resolved against systemType. Initialize then builds the name
        // map that ModReflectedType.GetValue and SetValue depend on.
        foreach (var t in m_typesMap)
        {
            t.Value.properties = ModReflectionSystem.GetReflectedProperties(t.Value.systemType).ToArray();
            t.Value.Initialize();
        }
        

        // Types with addable false are still registered and looked up, but they never appear in
        // this tree. The others are placed in list order, so ModTransform comes first.
        m_reflectedTypesRootFolder = new FilterFolder("Back", null);
        foreach (var t in m_typesList)
        {
            if (t.addable)
            {
                m_reflectedTypesRootFolder.PlaceNode(t, 0);
            }
        }
        
        m_reflectedTypesRootFolder.FindIconAndColor();
    }

    /// <summary>
    /// GetTypes yields each type once, so the map never receives a duplicate key from
    /// SearchForReflectionTypes.
    /// </summary>
    private static void AddReflectionType(ModReflectedType type)
    {
        m_typesMap.Add(type.systemType, type);

        // Inserting at 0 keeps ModTransform ahead of any types added before it.
        if (type.systemType == typeof(ModTransform))
        {
            m_typesList.Insert(0, type);
        }
        else
        {
            m_typesList.Add(type);
        }
    }

}
