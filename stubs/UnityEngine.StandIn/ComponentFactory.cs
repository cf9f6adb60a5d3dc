// Part of the engine stand-in: makes component instances (constructors and field initialisers run, as in the engine).
using System;

namespace UnityEngine.StandIn
{
    internal static class ComponentFactory
    {
        internal static Component Create(Type type)
        {
            return (Component)Activator.CreateInstance(type, true);
        }
    }
}
