// Stand-in for UnityEngine's BoneWeight and BoneWeight1 (the engine is not here).
namespace UnityEngine
{
    [System.Serializable]
    public partial struct BoneWeight
    {
        public float weight0 { get; set; }
        public float weight1 { get; set; }
        public float weight2 { get; set; }
        public float weight3 { get; set; }
        public int boneIndex0 { get; set; }
        public int boneIndex1 { get; set; }
        public int boneIndex2 { get; set; }
        public int boneIndex3 { get; set; }
    }

    [System.Serializable]
    public partial struct BoneWeight1
    {
        public float weight { get; set; }
        public int boneIndex { get; set; }
    }
}
