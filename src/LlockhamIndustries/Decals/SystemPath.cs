namespace LlockhamIndustries.Decals{
/// <summary>
/// System path choice, with Forward as 0 and Deferred as 1.
/// </summary>
public enum SystemPath{
Forward, Deferred}}
