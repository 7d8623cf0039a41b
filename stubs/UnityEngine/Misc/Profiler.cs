// Stand-in for UnityEngine.Profiling.Profiler: no native memory is behind the engine stand-in's objects,
// so an object's runtime memory size is 0; samples are not recorded.
namespace UnityEngine.Profiling
{
    public sealed class Profiler
    {
        public static long GetRuntimeMemorySize(Object o)
        {
            return 0;
        }

        public static long GetTotalAllocatedMemory()
        {
            return System.GC.GetTotalMemory(false);
        }

        public static void BeginSample(string name)
        {
        }

        public static void EndSample()
        {
        }
    }
}
