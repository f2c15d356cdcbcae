// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    public interface IPNIODevice
    {
        PELTELOR.ElreVia.ProfinetIO.Data.IPNIODeviceIdentificationBase PNIODeviceID { get; }

        System.Guid Guid { get; }
    }
}
