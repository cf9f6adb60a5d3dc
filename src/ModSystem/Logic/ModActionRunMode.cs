/*
 * Run modes, numbered from All (0) to Origin (3).
 */
namespace ModSystem.Logic{
public enum ModActionRunMode{
All, ServerRelay, ServerNoRelay, Origin}}
