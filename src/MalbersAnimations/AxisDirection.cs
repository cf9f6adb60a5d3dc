/*
 * Axis directions numbered from None (0) through Backward (6).
 */
namespace MalbersAnimations{
public enum AxisDirection{
None, Right, Left, Up, Down, 
						Forward, Backward}}
