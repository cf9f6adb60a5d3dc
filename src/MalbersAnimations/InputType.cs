/*
 * Input sources, with Input as 0 and Key as 1.
 */
namespace MalbersAnimations{
public enum InputType{
Input, Key}}
