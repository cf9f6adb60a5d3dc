/*
 * Serializable struct that pairs an integer pool id with a float intersection strength.
 */
namespace LlockhamIndustries.Decals{
[System.Serializable]
public struct PrinterOverlap{
public int poolId;
public float intersectionStrength;
}}
