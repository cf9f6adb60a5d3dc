using System;
using System.Reflection;

public class CachedAssembly
{
    private static Assembly m_assembly = null;
    private static System.Type[] m_types = null;
    private static System.Reflection.Assembly[] m_assemblies = null;

    /// <summary>
    /// Tries Type.GetType first, then searches the given assemblies, or the cached domain
    /// assemblies if none are given. Returns null if nothing matches.
    /// </summary>
    public static System.Type GetTypeWithName(string typeName, System.Reflection.Assembly[] assemblies = null)
    {
        System.Type type = System.Type.GetType(typeName);
        if (type != null)
        {
            return type;
        }

        //if we haven't cached our assembly list, do it now
        if(m_assemblies == null )
        {
            // Cached once, so assemblies loaded after the first call are not searched by default.
            m_assemblies = System.AppDomain.CurrentDomain.GetAssemblies();
        }

        //use a default list of assemblies if none were specified
        System.Reflection.Assembly[] assemblyList = null;
        if( assemblies != null )
        {
            assemblyList = assemblies;
        }
        else
        {
            assemblyList = m_assemblies;
        }


        //if we can't find our type, try and find it in one of our other assemblies...
        foreach( System.Reflection.Assembly assembly in assemblyList)
        {
            type = assembly.GetType(typeName);
            if( type != null)
            {
                return type;
            }
        }

        return null;
    }
}
