/*
 * Receives a message string together with a value typed only as object.
 */
namespace MalbersAnimations{
public interface IAnimatorListener{
void OnAnimatorBehaviourMessage(string message, object value);}}
