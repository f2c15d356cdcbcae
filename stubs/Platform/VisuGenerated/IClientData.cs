// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IClientData
    {
        void Set_flags(short flags);

        short Get_flags();

        PELTELOR.ElreVia.Core.Components.IVisuStructGlobalClientData Get_globaldata();

        PELTELOR.ElreVia.VisuGenerated.IGet_inputdata Get_inputdata();
    }
}
