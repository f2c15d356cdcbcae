// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelProvider : ITraceObject7
    {
        string GetLanguageModel();
        IEnumerable<ITaskObject> Tasks { get; }
    }
}
