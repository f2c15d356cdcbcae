// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TaskConfig
{
    public interface ITaskConfigObject : PELTELOR.ElreVia.Core.Objects.IObject
    {
        ITaskObject[] Tasks { get; }

        IMetaObject MetaObject { get; }

        IChecker Checker { get; }
    }
}
