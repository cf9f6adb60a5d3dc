/*
 * Print selection modes, numbered from All (0) to Tag (3).
 */
namespace LlockhamIndustries.Decals{
public enum PrintSelection{
All, Random, Layer, Tag}}
