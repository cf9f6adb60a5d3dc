/*
 * Rendering path choices: Both (0), Forward (1) or Deferred (2).
 */
namespace LlockhamIndustries.Decals{
public enum RenderingPaths{
Both, Forward, Deferred}}
