/*
 * Builds identifiers for imported GSDML modules. The vendor and device numbers are read as
 * 0x-prefixed hex from the profile's device identity and combined into a device ID by the scan
 * factory. The module's own ID, reduced to ASCII letters, digits and underscores, is appended
 * after an underscore.
 */
using System;
using System.Text;

using PELTELOR.ElreVia.ProfinetIO.GSDML;

namespace PELTELOR.ElreVia.ProfinetIO.Import
{    
    internal class GsdmlUtil
    {

        internal static string CreateDevdescDeviceID(ISO15745Profile gsd, ObjectT moduleItem)
        {
            // Both reads throw if the text lacks the 0x prefix, so a profile without hex identity
            // values fails here before any ID is built.
            ushort vendor = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.VendorID);
            ushort device = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.DeviceID);

            string objectID = GsdmlUtil.AdjustIDtoIEC(moduleItem.ID);

            string id = PELTELOR.ElreVia.ProfinetIO.Scan.DevicePNIOScanFactory.CreateDeviceID(vendor, device) + "_" + objectID; 

            return id;
        }


        // Create ascii letters from module id, because internal id from GSD could contain unicode values > 255
        /// <summary>
        /// Unicode to ASCII
        /// </summary>
        public static string AdjustIDtoIEC(string gsdmlID)
        {
            StringBuilder sb = new StringBuilder();

            // Tracks whether the last character appended was an underscore, so a run of disallowed
            // characters becomes one underscore: "Mod-#1." appends M, o, d, then '_' for '-',
            // skips '#', appends 1, then '_' for '.', and ends as "Mod_1" after the trim below.
            bool underscoreAppendded = false;
            for (int i = 0; i < gsdmlID.Length; i++)
            {
                char ch = gsdmlID[i];

                if ((ch >= '0' && ch <= '9') || (ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z'))
                {
                    sb.Append(ch);
                    underscoreAppendded = false;
                }
                else
                {
                    if (underscoreAppendded == false)
                    {
                        sb.Append('_');
                        underscoreAppendded = true;
                    }
                }
            }

            string goodString = sb.ToString();
            // Because runs collapse, at most one trailing underscore can exist, so a single
            // removal suffices; a leading underscore is kept, and input made only of disallowed
            // characters ends up empty.
            if (goodString.EndsWith("_"))
                goodString = goodString.Substring(0, goodString.Length - 1);

            return goodString;
        }

    }

}
