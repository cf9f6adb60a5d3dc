/*
 * Character contract: move with a direction flag that defaults to true, set a bool input by key,
 * add a BoolEvent input, or initialize inputs from a dictionary.
 */
namespace MalbersAnimations{
public interface IMCharacter{
void Move(UnityEngine.Vector3 move, bool direction = true);
void SetInput(string key, bool inputvalue);
void AddInput(string key, MalbersAnimations.Events.BoolEvent NewBool);
void InitializeInputs(System.Collections.Generic.Dictionary<string, MalbersAnimations.Events.BoolEvent> keys);}}
