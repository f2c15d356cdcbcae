// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TaskConfig
{
    public interface ITaskConfigObject5 : PELTELOR.ElreVia.TaskConfig.ITaskConfigObject4
    {
        System.Collections.Generic.IEnumerable<string> ExternalEvents { get; }

        void AddExternalEvent(string arg0);

        void RemoveExternalEvent(string arg0);
    }
}
