// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditor
{
    /// <summary>Creates the editor of the devices it matches; the device editor takes the factory with the highest match.</summary>
    public interface IDeviceEditorFactory
    {
        IDeviceEditor Create(IDeviceObject deviceObject, HideParameterDelegate paramFilter);

        /// <summary>A negative number when the editor does not suit the device.</summary>
        int GetMatch(IDeviceObject deviceObject);
    }
}
