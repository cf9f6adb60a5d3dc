/*
 * Message payload types, numbered from Bool (0) to IntVar (5).
 */
namespace MalbersAnimations{
public enum TypeMessage{
Bool, Int, Float, String, Void, 
						IntVar}}
