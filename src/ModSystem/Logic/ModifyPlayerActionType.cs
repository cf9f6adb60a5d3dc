/*
 * Player modifications, with MovementSpeedMultiplier as 0 and Gravity as 1.
 */
namespace ModSystem.Logic{
public enum ModifyPlayerActionType{
MovementSpeedMultiplier, Gravity}}
