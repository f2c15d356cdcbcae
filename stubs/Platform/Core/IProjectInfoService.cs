// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ProjectInfoObject;

namespace PELTELOR.ElreVia.Core
{
    public interface IProjectInfoService
    {
        IProjectInfoObject ProjectInfoObject { get; }
    }
}
