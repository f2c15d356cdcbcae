// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeMeter
{
    /// <summary>
    /// Every method in this stub throws NotImplementedException before any out argument is set, so
    /// each licence call made through it fails.
    /// </summary>
    public class CodeMeterWeb
    {
        public static bool PerformLicenseActivation(string stTicketId, IEnumerable<int> licenseIds, uint firmCode, string remoteContext, string stUrlGetLicenses, out string stWebReply, out string stErrorMsg)
        {
            throw new NotImplementedException();
        }

        public static string PerformUpdate(string stTicketId, uint firmCode, string remoteContext, string stUrlActivation, bool arg4)
        {
            throw new NotImplementedException();
        }

        public static bool ReturnLicense(string stTicketId, IList<int> licenseIds, uint nFirmCode, string remoteContext, string stUrlReturnLicense, out string stWebReply, out string stErrorMsg)
        {
            throw new NotImplementedException();
        }

        public static ITicketInformation GetTicketInformation(string stTicketId, string stUrlTicketInformation, out string stErrorMsg)
        {
            throw new NotImplementedException();
        }

        public static bool ConfirmLicenseUpdate(string stTicketId, IList<int> licenseIds, uint nFirmCode, string remoteContext, string stUrlConfirmLicenseUpdate, out string stErrorMsg)
        {
            throw new NotImplementedException();
        }
    }
}
