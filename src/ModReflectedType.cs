/*
 * Records what is known about one type marked ModSerialized: its menu and icon settings, inspector
 * and gizmo options, flags and reflected properties. It also reads and writes those properties by
 * name on one target object. Initialize must run after properties is assigned, and SetTarget must
 * come before GetValue or SetValue do anything. The icon strings are built once, on first request,
 * and then reused.
 */
using System;
using System.Collections.Generic;

public class ModReflectedType  {

    public string name;
    public Type runtimeType;
    public Type systemType;
    public string uiName;
    public string uiIcon;
    public string folder;
    public ComponentIconColor iconColor;
    public bool disallowMultipleComponent;
    public bool baseClassDisallowMultipleComponents;
    public ModBehaviourLoadPriority savePriority;
    public bool hasInspector;
    public Type inspectorType;
    public bool hasGizmo;
    public bool constantGizmo;
    public bool drawChildGizmo;
    public Type gizmoType;
    public bool hasQuadGizmo;
    public int quadGizmoPriority;
    public bool addable = true;
    public PummelModTypeFlags modTypeFlags = PummelModTypeFlags.All;
    public bool supportsChildren = true;
    public ReflectedProperty[] properties;

    /// <summary>
    /// Filled only by Initialize and keyed by property name; until then every lookup misses and
    /// GetValue returns default.
    /// </summary>
    public Dictionary<string, ReflectedProperty>   propertyMap = new Dictionary<string, ReflectedProperty>();


    private object m_target;
    private string iconWithColorCache;
    private string iconWithColorToDefaultCache;
    private string iconWithColorToDefaultAndNameCache;
    private string disabledIconAndNameCache;

    /// <summary>
    /// Initializes each property against systemType and indexes it by name. Dictionary.Add throws
    /// on a repeated name, so a second call on the same instance throws at its first property.
    /// </summary>
    public void Initialize()
    {
        for(int i = 0; i < properties.Length; i++)
        {
            properties[i].Initialize(systemType);

            propertyMap.Add(properties[i].name, properties[i]);
        }        
    }

    public void SetTarget(object target)
    {
        m_target = target;
    }

    public object GetTarget()
    {
        return m_target;
    }

    /// <summary>
    /// Returns default(T) when no target is set or the name is unknown. Otherwise it unboxes or
    /// casts the reflected value, so a T that does not match the member's type throws
    /// InvalidCastException.
    /// </summary>
    public T GetValue<T>(string name)
    {
        if(m_target == null)
        {
            return default(T);
        }

        if(propertyMap.TryGetValue(name, out ReflectedProperty prop))
        {            
            return (T)prop.GetValue(m_target);
        }
        else
        {
            return default(T);
        }

        
    }

    /// <summary>
    /// Without a target, or for an unknown name, nothing is written and nothing is reported.
    /// </summary>
    public void SetValue<T>(string name, T value)
    {
        if(m_target == null)
        {
            return;
        }

        if(propertyMap.TryGetValue(name, out ReflectedProperty prop))
        {
            prop.SetValue(m_target, value);
        }
    }

    public string Icon()
    {
        return uiIcon;
    }

   
    public string IconWithColor()
    {
        CalculateStrings();
        return iconWithColorCache;
    }
    public string IconWithColorToDefault()
    {
        CalculateStrings();
        return iconWithColorToDefaultCache;
    }
    public string IconWithColorToDefaultAndName()
    {
        CalculateStrings();
        return iconWithColorToDefaultAndNameCache;
    }
    public string DisabledIconAndName()
    {
        CalculateStrings();
        return disabledIconAndNameCache;
    }

    
    /// <summary>
    /// All four strings are built together, and only while iconWithColorCache is null, so later
    /// edits to iconColor, uiIcon or uiName do not reach them. Each one extends the one before:
    /// colour prefix + icon, then + the default-colour string, then + " " + uiName.
    /// </summary>
    public void CalculateStrings()
    {
        //if does not exist, calculate them. used to re-use the code for IconWithColor and IconWithColorToDefault to not create useless ram for too many strings
        if(iconWithColorCache == null)
        {
            iconWithColorCache = EditorSystem.GetColor(iconColor).ToImGuiStringRGBA() + uiIcon;
            iconWithColorToDefaultCache = iconWithColorCache + EditorSystem.TextDefaultColorString;
            iconWithColorToDefaultAndNameCache = iconWithColorToDefaultCache + " " + uiName;
            // The disabled form uses grey in place of iconColor and has no default-colour suffix.
            disabledIconAndNameCache = UnityEngine.Color.grey.ToImGuiStringRGBA() + uiIcon + " " + uiName;
        }
    }
}
