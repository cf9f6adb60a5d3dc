/*
 * Holder positions, with None as 0 and Left, Right and Back after it.
 */
namespace MalbersAnimations{
public enum WeaponHolder{
None, Left, Right, Back}}
