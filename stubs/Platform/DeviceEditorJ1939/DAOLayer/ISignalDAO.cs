// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer
{
    public interface ISignalDAO
    {
        void Close();

        System.Collections.Generic.List<object> GetAllSignals();

        System.Collections.Generic.List<object> FindByText(string stSearchText);
    }
}
