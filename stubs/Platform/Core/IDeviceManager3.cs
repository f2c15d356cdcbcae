// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IDeviceManager3 : PELTELOR.ElreVia.Core.IDeviceManager2
    {
        void ChangeActiveChildConnector(int handle, System.Guid guid, object connectorId);
    }
}
