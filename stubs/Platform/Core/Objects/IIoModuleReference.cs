// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IIoModuleReference
    {
        System.Guid ObjectGuid { get; }

        bool IsConnector { get; }

        PELTELOR.ElreVia.DeviceObject.IIoModuleEditorHelper CreateEditorHelper();
        object ProjectHandle { get; }
    }
}
