/*
 * Operations on a connection's active state, numbered from DoNothing (0) to Toggle (3).
 */
namespace ModSystem.Logic{
public enum ConnectionSetActiveOperation{
DoNothing, Enable, Disable, Toggle}}
