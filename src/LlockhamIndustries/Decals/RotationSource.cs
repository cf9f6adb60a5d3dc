/*
 * Rotation sources, with Velocity as 0 and Random as 1.
 */
namespace LlockhamIndustries.Decals{
public enum RotationSource{
Velocity, Random}}
