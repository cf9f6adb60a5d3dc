/*
 * Button gestures, numbered from Press (0) to DoubleTap (4).
 */
namespace MalbersAnimations{
public enum InputButton{
Press, Down, Up, LongPress, DoubleTap}}
