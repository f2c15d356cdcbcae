// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TaskConfig
{
    public interface ITaskConfigObject3 : ITaskConfigObject2
    {

        List<string> ExternalEvents { get; }
    }
}
