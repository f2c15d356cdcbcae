// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer
{
    public interface ISignalDAO
    {
        void Close();

        List<object> GetAllSignals();

        List<object> FindByText(string stSearchText);
    }
}
