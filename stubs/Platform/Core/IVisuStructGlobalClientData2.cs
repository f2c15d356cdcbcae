// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core
{
    public interface IVisuStructGlobalClientData2 : IVisuStructGlobalClientData
    {
        IVisuFbSimpleRectangleList Get_currentupdaterects();

        void Set_clientpaintversion(int iVersion);

        object Get_drawingcontext();
    }
}
