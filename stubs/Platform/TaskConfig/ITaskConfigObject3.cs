// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TaskConfig
{
    public interface ITaskConfigObject3 : PELTELOR.ElreVia.TaskConfig.ITaskConfigObject2
    {
        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }

        System.Collections.Generic.List<string> ExternalEvents { get; }
    }
}
