// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class CodeMeterLibraryLicenseInfo
    {
        public CodeMeterLibraryLicenseInfo(string stDisplayName, uint firmCode, uint productCode, string stActivationUrl, string stActivationMail)
        {
        }
    }
}
