/*
 * Tween value sources: Current (0), Specific (1) or Offset (2).
 */
namespace ModSystem.Logic{
public enum ModTweenValue{
Current, Specific, Offset}}
