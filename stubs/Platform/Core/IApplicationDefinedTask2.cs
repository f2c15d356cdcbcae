// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IApplicationDefinedTask2 : PELTELOR.ElreVia.Core.Objects.IApplicationDefinedTask
    {
        string DefaultEventName { get; }

        PELTELOR.ElreVia.TaskConfig.KindOfTask DefaultKindOfTask { get; }
    }
}
