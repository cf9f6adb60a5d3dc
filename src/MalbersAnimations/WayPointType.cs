/*
 * Waypoint kinds: Ground (0), Air (1) and Water (2).
 */
namespace MalbersAnimations{
public enum WayPointType{
Ground, Air, Water}}
