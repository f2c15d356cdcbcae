// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceEditorJ1939;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface ITxSettings
    {
        byte byDestination { get; set; }

        uint uiCycleTimeFactor { get; set; }

        TransmissionMode eMode { get; set; }
    }
}
