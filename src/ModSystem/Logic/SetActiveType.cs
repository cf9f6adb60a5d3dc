/*
 * Active-state choices: Enabled (0), Disabled (1) or Toggle (2).
 */
namespace ModSystem.Logic{
public enum SetActiveType{
Enabled, Disabled, Toggle}}
