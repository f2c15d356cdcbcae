// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceEditor
{
    public interface IDeviceEditorFrame
    {
        PELTELOR.ElreVia.Core.Objects.IEditor Editor { get; }

        PELTELOR.ElreVia.DeviceObject.IDeviceObject GetDeviceObject(bool bToModify);
    }
}
