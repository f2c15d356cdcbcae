// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer
{
    public interface IPGDAO
    {
        void LoadSignalRelations(List<object> list);

        List<object> GetAllPGs();

        List<object> FindByText(string stSearchText);

        void Close();
    }
}
