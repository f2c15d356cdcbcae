// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisuStructClientData2 : PELTELOR.ElreVia.VisuGenerated.IVisuStructClientData
    {
        object Get_paintbuffer();

        object Get_globaldata();
    }
}
