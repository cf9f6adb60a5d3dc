/*
 * Moves by a Vector3 offset; the direction flag defaults to true when it is omitted.
 */
namespace MalbersAnimations{
public interface ICharacterMove{
void Move(UnityEngine.Vector3 move, bool direction = true);}}
