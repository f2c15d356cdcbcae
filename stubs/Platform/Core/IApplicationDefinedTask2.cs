// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.Core
{
    public interface IApplicationDefinedTask2 : IApplicationDefinedTask
    {
        string DefaultEventName { get; }

        KindOfTask DefaultKindOfTask { get; }
    }
}
