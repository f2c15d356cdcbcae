// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ILicenseActivation
    {
        string Comment { get; }

        uint FirmCode { get; }

        string ActivationDate { get; }

        string CmBoxSerial { get; }

        string Kind { get; }
    }
}
