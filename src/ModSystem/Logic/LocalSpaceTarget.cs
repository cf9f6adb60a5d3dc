/*
 * Local-space targets: Source (0), Receiver (1) or Target (2).
 */
namespace ModSystem.Logic{
public enum LocalSpaceTarget{
Source, Receiver, Target}}
