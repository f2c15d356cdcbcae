// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TaskConfig
{
    public interface ITaskConfigObject4 : ITaskConfigObject3
    {
        List<ISysEvent> SystemEventList { get; set; }
    }
}
