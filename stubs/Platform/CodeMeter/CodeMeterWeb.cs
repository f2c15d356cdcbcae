// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CodeMeter
{
    public class CodeMeterWeb
    {
        public static bool PerformLicenseActivation(string stTicketId, System.Collections.Generic.IEnumerable<int> licenseIds, uint firmCode, string remoteContext, string stUrlGetLicenses, out string stWebReply, out string stErrorMsg)
        {
            throw new System.NotImplementedException();
        }

        public static string PerformUpdate(string stTicketId, uint firmCode, string remoteContext, string stUrlActivation, bool arg4)
        {
            throw new System.NotImplementedException();
        }

        public static bool ReturnLicense(string stTicketId, System.Collections.Generic.IList<int> licenseIds, uint nFirmCode, string remoteContext, string stUrlReturnLicense, out string stWebReply, out string stErrorMsg)
        {
            throw new System.NotImplementedException();
        }

        public static PELTELOR.ElreVia.Utilities.ITicketInformation GetTicketInformation(string stTicketId, string stUrlTicketInformation, out string stErrorMsg)
        {
            throw new System.NotImplementedException();
        }

        public static bool ConfirmLicenseUpdate(string stTicketId, System.Collections.Generic.IList<int> licenseIds, uint nFirmCode, string remoteContext, string stUrlConfirmLicenseUpdate, out string stErrorMsg)
        {
            throw new System.NotImplementedException();
        }
    }
}
