// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ITaskInfo
    {
        string TaskName { get; }

        Guid TaskGuid { get; }
    }
}
