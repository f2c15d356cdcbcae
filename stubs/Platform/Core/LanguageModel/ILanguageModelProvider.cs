// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelProvider : PELTELOR.ElreVia.TraceObject.ITraceObject7
    {
        string GetLanguageModel();
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.TaskConfig.ITaskObject> Tasks { get; }
    }
}
