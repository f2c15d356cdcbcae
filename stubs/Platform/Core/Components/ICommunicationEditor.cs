// Stand-in for the platform (declared from what its callers use): the device communication
// editor as its pages see it.
namespace PELTELOR.ElreVia.Core.Components
{
    public interface ICommunicationEditor
    {
        PELTELOR.ElreVia.DeviceEditor.IDeviceEditorFrame DeviceEditorFrame { get; }
    }
}
