/*
 * Animation presets, with Custom (0) placed before the three named motions.
 */
namespace ModSimpleAnimations{
public enum SimpleAnimationPreset{
Custom, VerticalBounce, HorizontalCircle, Rotation}}
