/*
 * Describes one property or field of a type, possibly reached through a dotted path such as "a.b".
 * It reads and writes that member on objects through reflection. Initialize must run first, with
 * the owning type: it works out the member's type, array element type, enum and flags status and
 * ModReflectionType. It also builds a display name and reads the header, hide and multiline
 * attributes. GetValue and SetValue then look the member up again by name, on the runtime type of
 * the object passed, on every call. SetValue can also replace one element of an array.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Collections;

public class ReflectedProperty : ReflectedValue
{
    public string name = "";
    public string uiName = "";
    public string header = "";
    public int stringLineCount = 1;

    public Type systemType;
    public Type elementType;
    public ModReflectionType reflectionType;
    public bool isEnum;
    public bool isFlags;
    public bool isNested;
    public bool isField;
    public bool isArray;
    public bool hasHeader;
    public bool separator;
    public bool hideInInspector;

    public string Name => name;
    public string UIName => uiName;
    public Type SystemType => systemType;
    public Type ElementType => elementType;
    public Type BaseType => IsArray ? ElementType : SystemType;
    public ModReflectionType ReflectionType => reflectionType;
    public bool IsEnum => isEnum;
    public bool IsFlags => isFlags;
    public bool IsArray => isArray;

    /// <summary>
    /// Puts a space before each uppercase letter after the first character, unless a space already
    /// precedes it. Example: "maxHealthValue" becomes "max Health Value", and "HPValue" becomes "H
    /// P Value".
    /// </summary>
    private string AddSpaces(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return "";
        }

        // Doubling the length is enough room even if every character gets a space.
        StringBuilder builder = new StringBuilder(text.Length * 2);
        builder.Append(text[0]);
        for (int i = 1; i < text.Length; i++)
        {
            if (char.IsUpper(text[i]) && text[i - 1] != ' ')
            {
                builder.Append(' ');
            }
            builder.Append(text[i]);
        }
        return builder.ToString();
    }

    /// <summary>
    /// A non-null sysType replaces the resolved type; the member is still looked up by name for its
    /// attributes.
    /// </summary>
    public void Initialize(Type parentType, Type sysType = null)
    {
        isNested = name.Contains(".");
        // When a property and a field share the name, the property wins. A dotted name matches
        // neither member, so isField is false and every segment is resolved as a property.
        isField = parentType.GetProperty(name) == null && parentType.GetField(name) != null;

        if (sysType == null)
        {
            if (isNested)
            {
                systemType = GetNestedPropType(parentType, name);
            }
            else
            {
                systemType = isField ? parentType.GetField(name).FieldType : parentType.GetProperty(name).PropertyType;
            }
        }
        else
        {
            systemType = sysType;
        }

        isArray = systemType.IsArray;
        if (isArray)
        {
            elementType = systemType.GetElementType();
            isEnum = elementType.IsEnum;
            isFlags = elementType.IsDefined(typeof(FlagsAttribute), false);
        }
        else
        {
            isEnum = systemType.IsEnum;
            isFlags = systemType.IsDefined(typeof(FlagsAttribute), false);
        }

        reflectionType = ModReflectionTypes.GetReflectionType(isArray ? elementType : systemType);

        // A preset uiName is kept, but it is still spaced and title-cased. Example: "maxHealth"
        // becomes "max Health", then "Max Health".
        if (uiName == "")
        {
            uiName = name;
        }
        uiName = AddSpaces(uiName);

        if (!string.IsNullOrEmpty(uiName))
        {
            TextInfo textInfo = new CultureInfo("en-US", false).TextInfo;
            uiName = textInfo.ToTitleCase(uiName);
        }

        // A dotted name is resolved to its last segment on the owner reached through the earlier ones.
        MemberInfo member = isField ? (MemberInfo)parentType.GetField(name) : parentType.GetProperty(name);
        if (isNested)
        {
            int lastDot = name.LastIndexOf('.');
            Type owner = GetNestedPropType(parentType, name.Substring(0, lastDot));
            string leaf = name.Substring(lastDot + 1);
            member = isField ? (MemberInfo)owner.GetField(leaf) : owner.GetProperty(leaf);
        }

        // Only the first ModHeader is used. An empty header string leaves hasHeader false, but the
        // separator flag is still taken.
        var headers = member.GetCustomAttributes<ModHeader>().ToArray();
        if (headers.Length != 0)
        {
            hasHeader = !string.IsNullOrEmpty(headers[0].header);
            header = headers[0].header;
            separator = headers[0].separator;
        }

        hideInInspector = member.GetCustomAttributes<ModHideInInspector>().Any();

        var multiline = member.GetCustomAttributes<UnityEngine.MultilineAttribute>().ToArray();
        if (multiline.Length != 0)
        {
            stringLineCount = multiline[0].lines;
        }
    }

    /// <summary>
    /// Follows each dotted segment from the given type. The single isField flag picks field or
    /// property lookup for every segment.
    /// </summary>
    private Type GetNestedPropType(Type type, string propName)
    {
        foreach (string part in propName.Split('.'))
        {
            type = isField ? type.GetField(part).FieldType : type.GetProperty(part).PropertyType;
        }
        return type;
    }

    public object GetValue(object src)
    {
        if (isNested)
        {
            return GetNestedPropValue(src, name);
        }
        return GetPropValue(src, name);
    }

    /// <summary>
    /// An index of -1 replaces the whole value. Any other index on an array member replaces that
    /// one element and then assigns the array back.
    /// </summary>
    public void SetValue(object src, object newValue, int index = -1)
    {
        if (isNested)
        {
            SetNestedPropValue(src, name, newValue, index);
            return;
        }
        SetPropValue(src, name, newValue, index);
    }

    private object GetPropValue(object src, string propName)
    {
        if (!isField)
        {
            return src.GetType().GetProperty(propName).GetValue(src, null);
        }
        return src.GetType().GetField(propName).GetValue(src);
    }

    private object GetNestedPropValue(object src, string propName)
    {
        foreach (string part in propName.Split('.'))
        {
            Type type = src.GetType();
            src = isField ? type.GetField(part).GetValue(src) : type.GetProperty(part).GetValue(src, null);
        }
        return src;
    }

    /// <summary>
    /// The array is read, the element changed in place, and the same array assigned back, so a
    /// property's setter still runs. Exceptions are logged and not rethrown, so a failed write
    /// leaves the caller unaware.
    /// </summary>
    private void SetPropValue(object src, string propName, object value, int index)
    {
        try
        {
            if (isField)
            {
                if (isArray && index != -1)
                {
                    FieldInfo field = src.GetType().GetField(propName);
                    IList list = (IList)field.GetValue(src);
                    if (list != null)
                    {
                        list[index] = value;
                    }
                    field.SetValue(src, list);
                }
                else
                {
                    src.GetType().GetField(propName).SetValue(src, value);
                }
            }
            else if (IsArray && index != -1)
            {
                PropertyInfo property = src.GetType().GetProperty(propName);
                IList list = (IList)property.GetValue(src, null);
                if (list != null)
                {
                    list[index] = value;
                }
                property.SetValue(src, list, null);
            }
            else
            {
                src.GetType().GetProperty(propName).SetValue(src, value, null);
            }
        }
        catch (Exception e)
        {
            // Logs the outer exception and each inner one in turn; for example, a
            // TargetInvocationException and the exception its setter threw.
            for (Exception ex = e; ex != null; ex = ex.InnerException)
            {
                UnityEngine.Debug.LogError(string.Format("Exception Setting Prop: {0}-{1} \n{2}\n{3}", src.GetType(), propName, ex.Message, ex.StackTrace));
            }
        }
    }

    /// <summary>
    /// An index other than -1 writes one element of a nested array member. Exceptions
    /// are not caught here, unlike the plain path.
    /// </summary>
    private void SetNestedPropValue(object src, string propName, object value, int index)
    {
        string[] parts = propName.Split('.');
        // Stops one segment short, so src ends as the object that owns the final member.
        for (int i = 0; i < parts.Length - 1; i++)
        {
            Type type = src.GetType();
            src = isField ? type.GetField(parts[i]).GetValue(src) : type.GetProperty(parts[i]).GetValue(src, null);
        }

        if (isArray && index != -1)
        {
            Type owner = src.GetType();
            string last = parts[parts.Length - 1];
            IList list = (IList)(isField ? owner.GetField(last).GetValue(src) : owner.GetProperty(last).GetValue(src, null));
            if (list != null)
            {
                list[index] = value;
            }
            // The array itself is what gets written back through the final member below.
            value = list;
        }

        if (isField)
        {
            src.GetType().GetField(parts[parts.Length - 1]).SetValue(src, value);
            return;
        }
        src.GetType().GetProperty(parts[parts.Length - 1]).SetValue(src, value, null);
    }
}
