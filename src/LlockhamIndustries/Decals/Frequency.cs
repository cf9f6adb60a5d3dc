/*
 * Frequency choices, numbered from PerFrame (0) to OncePerSec (2).
 */
namespace LlockhamIndustries.Decals{
public enum Frequency{
PerFrame, TenPerSec, OncePerSec}}
