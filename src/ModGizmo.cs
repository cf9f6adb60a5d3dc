/*
 * Base for editor gizmos: Setup stores the target behaviour and drawing flags, and subclasses
 * override the two draw hooks, which do nothing here.
 */
using UnityEngine;

public class ModGizmo
{
    public ModBehaviour Behaviour { get; set; }
    public bool HasConstant { get; set; }
    public bool DrawAsChild { get; set; }

    public virtual bool IsAIGizmo => false;

    public virtual void Setup(ModBehaviour behaviour, bool constantGizmo, bool drawAsChild)
    {
        Behaviour = behaviour;
        HasConstant = constantGizmo;
        DrawAsChild = drawAsChild;
    }

    public virtual void OnDrawGizmo()
    {
    }

    public virtual void OnDrawConstantGizmo()
    {
    }
}
