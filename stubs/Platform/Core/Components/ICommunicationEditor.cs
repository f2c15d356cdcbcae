// Stand-in for the platform (declared from what its callers use): the device communication
// editor as its pages and the device editor see it.
namespace PELTELOR.ElreVia.Core.Components
{
    public interface ICommunicationEditor
    {
        PELTELOR.ElreVia.DeviceEditor.IDeviceEditorFrame DeviceEditorFrame { get; set; }

        PELTELOR.ElreVia.DeviceEditor.IEditorPage[] Pages { get; }

        void Reload();

        void Save(bool bCommit);
    }
}
