/// <summary>
/// A validator of mods. ModValidationSystem creates one of every class that implements it and
/// lets each add its issues to the result.
/// </summary>
public interface ModValidationCallbackReceiver
{
    void OnValidateMod(PummelMod mod, ModValidationResult result);
}
