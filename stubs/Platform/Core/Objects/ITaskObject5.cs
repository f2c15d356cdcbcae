// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ITaskObject5 : ITaskObject4
    {
        Guid TaskGuid { get; }

        string TaskGroup { get; set; }
    }
}
