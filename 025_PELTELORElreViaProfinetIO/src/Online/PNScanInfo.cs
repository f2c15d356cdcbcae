using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;

namespace PELTELOR.ElreVia.ProfinetIO.Online
{
    /// <summary>
    /// A station found by a scan: its DCP identification (name of station and addresses as a
    /// configured slave has them, type, vendor and device id), its real identification data when the scan read it, and the device
    /// descriptions matched to it and to its modules.
    /// </summary>
    internal class PNScanInfo : SlaveIdentification
    {
        internal string StationType;
        internal int iVendorId;
        internal int iProductID;
        internal int iRevision;
        internal int iSlotnumber;
        internal int deviceType;
        internal bool hasIdentNr;
        internal uint IdentNr;
        internal bool dataExchange;
        internal byte[] identDataBytes;
        internal RealIdentificationData IdentData;
        internal IDeviceDescription Devdesc;
        internal Dictionary<string, IDeviceDescription> moduleDevdescs = new Dictionary<string, IDeviceDescription>();
        internal int scanIndex;

        /// <summary>
        /// An IEC identifier made of the ASCII letters and digits of the base: each run of other
        /// characters becomes one '_', a leading digit gets a '_' before it, a trailing '_' is cut.
        /// </summary>
        internal static string BuildIecIdentifier(string stBase)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            bool bUnderscore = false;
            if (!string.IsNullOrEmpty(stBase) && char.IsDigit(stBase[0]))
            {
                sb.Append('_');
                bUnderscore = true;
            }
            foreach (char c in stBase ?? string.Empty)
            {
                if ((c >= '0' && c <= '9') || (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z'))
                {
                    sb.Append(c);
                    bUnderscore = false;
                }
                else if (!bUnderscore)
                {
                    sb.Append('_');
                    bUnderscore = true;
                }
            }
            string stResult = sb.ToString();
            return stResult.EndsWith("_") ? stResult.Substring(0, stResult.Length - 1) : stResult;
        }
    }
}
