/*
 * Reflection helpers: one resolves a type name through the default lookup and then every loaded
 * assembly, the other produces the default value for a type.
 */
using System;
using System.Reflection;

public static class TypeHelper
{
    public static Type GetTypeFromName(string typeName)
    {
        Type type = System.Type.GetType(typeName);
        if (type != null)
        {
            return type;
        }

        //if we can't find our type, try and find it in one of our other assemblies...
        System.Reflection.Assembly[] assemblies = System.AppDomain.CurrentDomain.GetAssemblies();
        // Assemblies are checked in the order GetAssemblies returns them, and the first match
        // wins. The method returns null if none define the name.
        foreach (System.Reflection.Assembly assembly in assemblies)
        {
            type = assembly.GetType(typeName);
            if (type != null)
            {
                return type;
            }
        }

        return null;
    }

    
    public static object GetDefaultValue(this Type t)
    {
        if (t == null)
            return null;
        if (t == typeof(string))
            return "";
        if (t == typeof(void))
            return null;
        // Non-nullable value types get their zeroed instance, so int gives 0. Nullable<T> and
        // reference types give null, except string, which gives an empty string.
        if (t.IsValueType && Nullable.GetUnderlyingType(t) == null)
            return Activator.CreateInstance(t);
        else
            return null;
    }
}
