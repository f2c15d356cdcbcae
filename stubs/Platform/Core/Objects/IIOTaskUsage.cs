// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IIOTaskUsage
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.LanguageModel.ITaskInfo> UsedTasks { get; }

        PELTELOR.ElreVia.DeviceObject.IParameter Parameter { get; }
    }
}
