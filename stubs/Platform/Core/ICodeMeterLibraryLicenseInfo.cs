// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICodeMeterLibraryLicenseInfo
    {
        string ActivationMail { get; }

        string ActivationUrl { get; }

        uint ProductCode { get; }

        uint FirmCode { get; }

        bool CheckLicense();
    }
}
