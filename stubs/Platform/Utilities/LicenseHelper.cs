// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    public class LicenseHelper
    {
        public static string LicenseServerDefault { get; set; }

        public static string GetTemporaryAbsoluteFilename(string arg0)
        {
            throw new NotImplementedException();
        }
        public static uint FIRMCODE_3S_SOFTLICENSE { get; set; }

        public static uint PATCHPROTECTION_PRODUCTCODE { get; set; }

        public static string LICENSE_SERVER_3S { get; set; }
    }
}
