/// <summary>
/// Exposes one function argument through its "parameter" output slot.
/// </summary>
public class CustomFunctionParameterNode : RuntimeNode
{
    private RuntimeSlot m_constantSlot;

    public override void Initialize()
    {
        m_constantSlot = GetOutputSlotWithName("parameter");
    }
}
