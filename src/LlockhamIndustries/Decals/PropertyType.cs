/*
 * Property kinds, numbered from Color (0) and Float (1) to Combo (2).
 */
namespace LlockhamIndustries.Decals{
public enum PropertyType{
Color, Float, Combo}}
