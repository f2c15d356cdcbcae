// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IX509CertificateProvider
    {
        System.Security.Cryptography.Oid DigestAlgorithm { get; }

        System.Security.Cryptography.Oid EncryptionAlgorithm { get; }

        System.Security.Cryptography.X509Certificates.X509Certificate2 GetCertForThumbprint(PELTELOR.ElreVia.Core.Security.X509UseCase tLSClientUserCert, string userAuthenticationThumbprint);

        bool IsUseCaseEnforced(PELTELOR.ElreVia.Core.Security.X509UseCase verify);

        bool IsUseCaseSupported(PELTELOR.ElreVia.Core.Security.X509UseCase sign);

        void ValidateCertificates(PELTELOR.ElreVia.Core.Security.X509UseCase useCase, System.Security.Cryptography.X509Certificates.X509Certificate2Collection certificates, System.DateTime signingTime);

        System.DateTime GetUtcTimeStamp(PELTELOR.ElreVia.Core.Security.X509UseCase useCase);

        void Initialize(PELTELOR.ElreVia.Core.Security.ISecurityManager securityManager);
    }
}
