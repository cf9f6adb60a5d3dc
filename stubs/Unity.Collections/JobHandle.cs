// Stand-in for Unity.Jobs.JobHandle (the engine is not here; jobs run at once, so Complete has nothing to wait for).
namespace Unity.Jobs
{
    public partial struct JobHandle
    {
        public void Complete()
        {
        }
    }
}
