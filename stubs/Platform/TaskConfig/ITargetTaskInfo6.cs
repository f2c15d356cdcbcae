// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TaskConfig
{
    public interface ITargetTaskInfo6 : ITargetTaskInfo5
    {
        ICollection<string> SystemEventLibraries { get; }

        ICollection<ISysEvent> SystemEventList { get; }
    }
}
