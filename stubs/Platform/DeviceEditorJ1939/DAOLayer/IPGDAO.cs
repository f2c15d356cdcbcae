// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer
{
    public interface IPGDAO
    {
        void LoadSignalRelations(System.Collections.Generic.List<object> list);

        System.Collections.Generic.List<object> GetAllPGs();

        System.Collections.Generic.List<object> FindByText(string stSearchText);

        void Close();
    }
}
