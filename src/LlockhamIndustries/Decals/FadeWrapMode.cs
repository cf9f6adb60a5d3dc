/*
 * End-of-fade behaviours, numbered from Once (0) to PingPong (3).
 */
namespace LlockhamIndustries.Decals{
public enum FadeWrapMode{
Once, Clamp, Loop, PingPong}}
