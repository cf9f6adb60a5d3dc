/*
 * Mask modes, with DrawOnEverythingExcept as 0 and OnlyDrawOn as 1.
 */
namespace LlockhamIndustries.Decals{
public enum MaskMethod{
DrawOnEverythingExcept, OnlyDrawOn}}
