/*
 * Transition choices, with First as 0 and Last as 1.
 */
namespace MalbersAnimations{
public enum StateTransition{
First, Last}}
