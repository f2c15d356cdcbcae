// Stand-in for the platform (declared from what its callers use).
using System;
using System.Security.Cryptography.X509Certificates;

namespace PELTELOR.ElreVia.Core.Security
{
    public interface IX509UIService
    {
        void DisplayCertificateDetails(X509Certificate2 certificate, IntPtr handle);
        X509Certificate2Collection DisplayAndSelectCertificates(X509UseCase applicationDownload, X509Certificate2Collection currentSigner, int projectHandle, Guid objectGuid, object arg4);
    }
}
