/*
 * Chooses between a Point cast (0) and an Area cast (1).
 */
namespace LlockhamIndustries.Decals{
public enum CastMethod{
Point, Area}}
