/*
 * Read-only waypoint data: stopping distance, next target, wait time and point type.
 */
namespace MalbersAnimations{
internal interface IWayPoint{
float StoppingDistance { get; }
UnityEngine.Transform NextTarget { get; }
float WaitTime { get; }
WayPointType PointType { get; }}}
