using System;

/// <summary>
/// A value of a reflected type that the editor can draw and set: its type, shape and display name.
/// </summary>
public interface ReflectedValue
{
    string UIName { get; }
    Type SystemType { get; }
    Type ElementType { get; }
    Type BaseType { get; }
    ModReflectionType ReflectionType { get; }
    bool IsEnum { get; }
    bool IsFlags { get; }
    bool IsArray { get; }

    object GetValue(object src);
    void SetValue(object src, object newValue, int index = -1);
}
