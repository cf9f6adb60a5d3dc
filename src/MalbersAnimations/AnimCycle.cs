/*
 * Animation cycle modes, with None (0) coming before Loop, Repeat and PingPong.
 */
namespace MalbersAnimations{
public enum AnimCycle{
None, Loop, Repeat, PingPong}}
