using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProfinetIO.Online
{
    /// <summary>
    /// The ids of the additional parameters of a scanned PROFINET device (the columns of the scan
    /// dialog). The addresses and the station name are the scan's built-in parameters, which the
    /// configuration reads back by those ids.
    /// </summary>
    internal partial class ScanRes
    {
        internal const long ParamIDStationName = (long)DeviceScanBuiltInParameters.StationName;
        internal const long ParamIDMAC = (long)DeviceScanBuiltInParameters.MACAddress;
        internal const long ParamIDIpAddress = (long)DeviceScanBuiltInParameters.CurrentIP;
        internal const long ParamIDSubnetMask = (long)DeviceScanBuiltInParameters.CurrentSubnetMask;
        internal const long ParamIDIdentNr = 0x100;
        internal const long ParamIDScanItemRef = 0x101;
    }
}
