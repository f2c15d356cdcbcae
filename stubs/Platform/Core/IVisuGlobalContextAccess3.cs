// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IVisuGlobalContextAccess3 : IVisuGlobalContextAccess2
    {
        void SetVisuGlobalsStaticElementDrawing(bool bStatic);
    }
}
