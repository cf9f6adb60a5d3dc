/*
 * Projection kinds, with Decal as 0 and OmniDecal as 1.
 */
namespace LlockhamIndustries.Decals{
public enum ProjectionType{
Decal, OmniDecal}}
