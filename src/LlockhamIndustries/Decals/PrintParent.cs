/*
 * Parent choices for prints, with Default as 0 and Surface as 1.
 */
namespace LlockhamIndustries.Decals{
public enum PrintParent{
Default, Surface}}
