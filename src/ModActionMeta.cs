using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Any class that inherits from ModAction or ModConditional can define this attribute above their class name.
/// This metadata defines the logic that the node graph drawer uses to show certain information about this class.
/// If the ModActionMeta attribute is not set on a class, it will not appear in the node graph drawer popup list.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class ModActionMeta : System.Attribute
{
    private string                  m_uiName;
    private IconType                m_iconType;
    private IconColor               m_iconColor;
    private string                  m_helpText;
    private string                  m_uiString; //cached value
    private PummelModTypeFlags      m_modTypes;
    private AdditionalActionUsageFlags m_additionalUsageFlags;
    private ActionCategory          m_category;

    /// <summary>
    /// We only allow one icon per mod action
    /// </summary>
    public IconType IconType
    {
        get
        {
            return m_iconType;
        }
    }

    /// <summary>
    /// We only allow one icon color per mod action
    /// </summary>
    public IconColor IconColor
    {
        get
        {
            return m_iconColor;
        }
    }

    /// <summary>
    /// Further help to explain what this action does
    /// </summary>
    public string HelpText
    {
        get
        {
            return m_helpText;
        }
    }

    public string UIString
    {
        get { return m_uiString; }
    }

    public ActionCategory Category { get { return m_category; } }

    public PummelModTypeFlags ModTypes { get { return m_modTypes; } }

    public AdditionalActionUsageFlags UsageFlags
    {
        get
        {
            return m_additionalUsageFlags;
        }
    }

    public ModActionMeta(string uiName, IconType iconType, IconColor iconColor, string helpText, ActionCategory category,
        PummelModTypeFlags modTypes = PummelModTypeFlags.All, AdditionalActionUsageFlags additionalActionUsageFlags = AdditionalActionUsageFlags.None)
    {
        m_uiName = uiName;
        m_iconType = iconType;
        m_iconColor = iconColor;
        m_helpText = helpText;
        // The UI string, icon prefix plus name, is built once here rather than on each draw.
        m_uiString = EditorIcons.GetIconString(iconColor, iconType) + " " + m_uiName;
        m_category = category;
        m_modTypes = modTypes;
        m_additionalUsageFlags = additionalActionUsageFlags;
    }

    //cached
    private static Dictionary<Type, ModActionMeta> m_actionToMeta = new Dictionary<Type, ModActionMeta>();

    public static Dictionary<Type, ModActionMeta> GetAllActions()
    {
        return m_actionToMeta;
    }

    /// <summary>
    /// Returns ModActionMeta associated with a ModAction or ModConditional type
    /// </summary>
    public static ModActionMeta GetActionMeta(Type type)
    {
        ModActionMeta meta;
        // Returns null for types without the attribute.
        m_actionToMeta.TryGetValue(type, out meta);
        return meta;
    }

    public static string GetCategoryName(ActionCategory category)
    {
        switch (category)
        {
            case ActionCategory.MinigameLogic:
                return "Minigame Logic";
            case ActionCategory.BoardLogic:
                return "Board Logic";
            default:
                return category.ToString();
        }
    }

    /// <summary>
    /// Caches the metadata in the m_actionToMeta dictionary
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    public static void GetModActionMetaData()
    {
        Type[] types = null;
        try
        {
            types = System.Reflection.Assembly.GetExecutingAssembly().GetTypes();
        }
        catch (System.Reflection.ReflectionTypeLoadException e)
        {
            // On a partial load failure, the types that did load are kept. Entries that failed are
            // null and are skipped below.
            types = e.Types;
            foreach (var ex in e.LoaderExceptions)
            {
                Debug.LogError(ex.Message);
            }
        }

        foreach (var type in types)
        {
            if (type == null)
                continue;

            // Inherited attributes are not included, so a subclass needs its own ModActionMeta to
            // be listed.
            var myAttributes = (ModActionMeta[])type.GetCustomAttributes(typeof(ModActionMeta), false);
            if (myAttributes.Length > 0) //is a mod action! let's add it to our known actions :)
            {
                // Each type appears once in GetTypes, so Add sees no duplicate key on a single
                // run.
                m_actionToMeta.Add(type, myAttributes[0]);
            }
        }
    }
}
