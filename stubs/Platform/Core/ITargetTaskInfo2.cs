// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ITargetTaskInfo2 : PELTELOR.ElreVia.Core.Objects.ITargetTaskInfo
    {
    }
}
