// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IX509SignatureInformationProvider
    {
        string SigningInformation { get; set; }

        System.DateTime TimeStampUtc { get; set; }

        void SetCertificates(System.Security.Cryptography.X509Certificates.X509Certificate2Collection arg0);
    }
}
