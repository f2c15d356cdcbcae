// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IClientData
    {
        void Set_flags(short flags);

        short Get_flags();

        IVisuStructGlobalClientData Get_globaldata();

        IGet_inputdata Get_inputdata();
    }
}
