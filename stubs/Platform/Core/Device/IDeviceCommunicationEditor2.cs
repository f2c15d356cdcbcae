// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceCommunicationEditor;

namespace PELTELOR.ElreVia.Core.Device
{
    public interface IDeviceCommunicationEditor2 : IDeviceCommunicationEditor
    {
    }
}
