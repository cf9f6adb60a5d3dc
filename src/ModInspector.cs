/// <summary>
/// A custom inspector of a mod component, named by the component's ModCustomInspector attribute.
/// The inspector widget creates one with Activator.CreateInstance and calls OnInspector; each
/// Mod*Inspector class supplies it as a plain public method.
/// </summary>
public interface ModInspector
{
    void OnInspector(ModReflectedType component);
}
