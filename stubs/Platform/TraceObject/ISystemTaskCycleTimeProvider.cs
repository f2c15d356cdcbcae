// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.TraceObject
{
    public interface ISystemTaskCycleTimeProvider
    {
        ulong? GetCycleTimeMicros(int nProj, Guid gd, string stTaskName);
    }
}
