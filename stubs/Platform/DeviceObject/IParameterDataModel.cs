// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameterDataModel
    {
        event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        void SaveData(PELTELOR.ElreVia.DeviceObject.IConnector arg0);

        void LoadData(PELTELOR.ElreVia.DeviceObject.IConnector arg0);

        bool CheckReload(object sender, PELTELOR.ElreVia.DeviceObject.ParameterChangedEventArgs e);
    }
}
