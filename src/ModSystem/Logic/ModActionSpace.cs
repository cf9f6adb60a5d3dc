/*
 * Action spaces, with World as 0 and Local as 1.
 */
namespace ModSystem.Logic{
public enum ModActionSpace{
World, Local}}
