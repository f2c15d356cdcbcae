// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IResettable
    {
        void Reset(PELTELOR.ElreVia.Core.IVisuGlobalContextAccess2 globalContext);
    }
}
