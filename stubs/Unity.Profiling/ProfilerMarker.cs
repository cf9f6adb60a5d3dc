// Stand-in for Unity.Profiling's ProfilerMarker: there is no profiler here (the engine is not here).
namespace Unity.Profiling
{
    public partial struct ProfilerMarker
    {
        public ProfilerMarker(string name)
        {
        }
    }
}
