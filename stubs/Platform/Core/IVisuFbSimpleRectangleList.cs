// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisuFbSimpleRectangleList
    {
        void Addinfinite(PELTELOR.ElreVia.Core.IVisuGlobalContextAccess2 globalContext);
    }
}
