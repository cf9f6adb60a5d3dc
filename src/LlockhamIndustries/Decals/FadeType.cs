/*
 * Fade kinds: alpha, scale, or Both, which is the last value (2).
 */
namespace LlockhamIndustries.Decals{
public enum FadeType{
Alpha, Scale, Both}}
