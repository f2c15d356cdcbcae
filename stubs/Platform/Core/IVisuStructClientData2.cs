// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.Core
{
    public interface IVisuStructClientData2 : IVisuStructClientData
    {
        object Get_paintbuffer();

        object Get_globaldata();
    }
}
