/*
 * Masking by layer, by material, by both, or None (3).
 */
namespace LlockhamIndustries.Decals{
public enum DecalMaskMethod{
Layer, Material, Both, None}}
