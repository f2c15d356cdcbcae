// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    public interface IPNIODevice
    {
        IPNIODeviceIdentificationBase PNIODeviceID { get; }

        Guid Guid { get; }
    }
}
