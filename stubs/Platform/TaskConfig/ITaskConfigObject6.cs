// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TaskConfig
{
    public interface ITaskConfigObject6 : PELTELOR.ElreVia.TaskConfig.ITaskConfigObject5
    {
        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }

        System.Collections.Generic.IList<System.Guid> ParentTasks { get; }

        void RegisterParentTasks(System.Guid[] guidsToRegister, System.Guid guidApplication);

        void UnregisterParentTasks();
    }
}
