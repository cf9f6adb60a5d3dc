/*
 * Recipient bit flags that can be combined; Everyone|Target gives 3.
 */
namespace ModSystem.Logic{
[System.FlagsAttribute]
public enum ShowMessageTarget{
Everyone = 1, Target = 2}}
