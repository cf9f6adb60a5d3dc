/*
 * Two gloss choices, with Shine as 0 and Dull as 1.
 */
namespace LlockhamIndustries.Decals{
public enum GlossType{
Shine, Dull}}
