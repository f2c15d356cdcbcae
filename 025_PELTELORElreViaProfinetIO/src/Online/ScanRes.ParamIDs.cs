using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProfinetIO.Online
{
    /// <summary>
    /// The ids of the additional parameters of a scanned PROFINET device (the columns of the scan
    /// dialog). The addresses and the station name are the scan's built-in parameters, which the
    /// configuration reads back by those ids. And the texts of the slave scan dialog.
    /// </summary>
    internal partial class ScanRes
    {
        internal const int ParamIDStationName = (int)DeviceScanBuiltInParameters.StationName;
        internal const int ParamIDMAC = (int)DeviceScanBuiltInParameters.MACAddress;
        internal const int ParamIDIpAddress = (int)DeviceScanBuiltInParameters.CurrentIP;
        internal const int ParamIDSubnetMask = (int)DeviceScanBuiltInParameters.CurrentSubnetMask;
        internal const int ParamIDIdentNr = 0x100;
        internal const int ParamIDScanItemRef = 0x101;

        internal static string ScanDialogTitle { get { return ResourceManager.GetString("ScanDialogTitle", resourceCulture); } }
        internal static string ButtonScan { get { return ResourceManager.GetString("ButtonScan", resourceCulture); } }
        internal static string ButtonCopy { get { return ResourceManager.GetString("ButtonCopy", resourceCulture); } }
        internal static string ButtonClose { get { return ResourceManager.GetString("ButtonClose", resourceCulture); } }
        internal static string HideUsedSlaves { get { return ResourceManager.GetString("HideUsedSlaves", resourceCulture); } }
    }
}
