/*
 * Cost kinds as distinct powers of two from 1 to 8, with None as 0.
 */
namespace ModSystem.Logic{
public enum InteractionCostType{
None = 0, Key = 1, Health = 2, Item = 4, Trophy = 8}}
