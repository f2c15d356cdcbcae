// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TaskConfig
{
    public interface ITaskConfigObject
    {
        PELTELOR.ElreVia.TaskConfig.ITaskObject[] Tasks { get; }

        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }

        PELTELOR.ElreVia.TaskConfig.IChecker Checker { get; }
    }
}
