/*
 * Value operations, numbered from Set (0) to Divide (4).
 */
namespace ModSystem.Logic{
public enum ModActionOperation{
Set, Add, Subtract, Multiply, Divide}}
