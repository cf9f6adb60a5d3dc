/*
 * Shader replacement modes, numbered in declaration order from Null (0) to Stencil (6).
 */
namespace LlockhamIndustries.Decals{
public enum ShaderReplacement{
Null, SingleTarget, SinglePass, DoublePass, TriplePass, 
						Classic, Stencil}}
