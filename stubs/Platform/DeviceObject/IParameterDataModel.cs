// Stand-in for the platform (declared from what its callers use).
using System.ComponentModel;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameterDataModel
    {
        event PropertyChangedEventHandler PropertyChanged;

        void SaveData(IConnector connector);

        void LoadData(IConnector connector);

        bool CheckReload(object sender, ParameterChangedEventArgs e);
    }
}
