// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IIOTaskUsage
    {
        IEnumerable<ITaskInfo> UsedTasks { get; }

        IParameter Parameter { get; }
    }
}
