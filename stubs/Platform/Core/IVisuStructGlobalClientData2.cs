// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisuStructGlobalClientData2 : PELTELOR.ElreVia.Core.Components.IVisuStructGlobalClientData
    {
        PELTELOR.ElreVia.Core.IVisuFbSimpleRectangleList Get_currentupdaterects();

        void Set_clientpaintversion(int iVersion);

        object Get_drawingcontext();
    }
}
