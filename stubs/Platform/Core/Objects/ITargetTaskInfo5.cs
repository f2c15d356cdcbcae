// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ITargetTaskInfo5 : ITargetTaskInfo4
    {
    }
}
