// Stand-in for Unity.Collections.Allocator (the engine is not here; managed memory is used for every kind).
namespace Unity.Collections
{
    public enum Allocator
    {
        Temp = 2,
        TempJob = 3,
        Persistent = 4,
    }
}
