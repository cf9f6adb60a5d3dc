/*
 * Animator state callbacks for enter, exit, move and update; every one of them receives the same
 * ID, state info and layer index arguments.
 */
namespace MalbersAnimations{
public interface IAnimatorBehaviour{
void OnStateEnter(int ID, UnityEngine.AnimatorStateInfo stateInfo, int layerIndex);
void OnStateExit(int ID, UnityEngine.AnimatorStateInfo stateInfo, int layerIndex);
void OnStateMove(int ID, UnityEngine.AnimatorStateInfo stateInfo, int layerIndex);
void OnStateUpdate(int ID, UnityEngine.AnimatorStateInfo stateInfo, int layerIndex);}}
