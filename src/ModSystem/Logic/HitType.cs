/*
 * Collision-phase bit flags that can be combined; for example, Enter|Exit gives 5.
 */
namespace ModSystem.Logic{
[System.FlagsAttribute]
public enum HitType{
CollisionEnter = 1, CollisionStay = 2, CollisionExit = 4}}
