// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface ITxSettings
    {
        byte byDestination { get; set; }

        uint uiCycleTimeFactor { get; set; }

        PELTELOR.ElreVia.DeviceEditorJ1939.TransmissionMode eMode { get; set; }
    }
}
