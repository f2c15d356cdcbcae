// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Security
{
    public interface IX509CertificateProvider2 : PELTELOR.ElreVia.Core.IX509CertificateProvider
    {
        System.Security.Cryptography.X509Certificates.X509Certificate2 GetCertForThumbprint(PELTELOR.ElreVia.Core.Security.X509UseCase tLSClientPlcCert, string thumbprint, out string certStoreName);

        bool VerifyCertificate(PELTELOR.ElreVia.Core.Security.X509UseCase tLSClientPlcCert, System.Security.Cryptography.X509Certificates.X509Certificate2 foundCertificate, System.DateTime now, out bool bCertExpired, out bool bWrongKeyUsage);
        System.Security.Cryptography.X509Certificates.X509Certificate2Collection CollectCertificates(PELTELOR.ElreVia.Core.Security.X509UseCase useCase, System.Collections.Generic.IList<string> thumbprints);
    }
}
