// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IIoModuleEditorHelper
    {
        System.Guid ObjectGuid { get; }

        PELTELOR.ElreVia.DeviceObject.IConnector GetConnector(bool arg0);

        void Dispose();
    }
}
