/*
 * Tween kinds, numbered from WorldPosition (0) to WorldRotation (6).
 */
namespace ModSystem.Logic{
public enum ModTweenType{
WorldPosition, LocalRotation, LocalScale, LocalPosition, RotateAroundLocalAxis, 
						RotateAroundWorldAxis, WorldRotation}}
