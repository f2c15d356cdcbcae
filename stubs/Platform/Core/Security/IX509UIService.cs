// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Security
{
    public interface IX509UIService
    {
        void DisplayCertificateDetails(System.Security.Cryptography.X509Certificates.X509Certificate2 certificate, System.IntPtr handle);
        System.Security.Cryptography.X509Certificates.X509Certificate2Collection DisplayAndSelectCertificates(PELTELOR.ElreVia.Core.Security.X509UseCase applicationDownload, System.Security.Cryptography.X509Certificates.X509Certificate2Collection currentSigner, int projectHandle, System.Guid objectGuid, object arg4);
    }
}
