/*
 * Collision phases to condition on, numbered from Enter (0) to Exit (3).
 */
namespace LlockhamIndustries.Decals{
public enum CollisionCondition{
Enter, Delay, Constant, Exit}}
