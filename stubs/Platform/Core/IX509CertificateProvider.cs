// Stand-in for the platform (declared from what its callers use).
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.Core.Security;

namespace PELTELOR.ElreVia.Core
{
    public interface IX509CertificateProvider
    {
        Oid DigestAlgorithm { get; }

        Oid EncryptionAlgorithm { get; }

        X509Certificate2 GetCertForThumbprint(X509UseCase useCase, string userAuthenticationThumbprint);

        bool IsUseCaseEnforced(X509UseCase verify);

        bool IsUseCaseSupported(X509UseCase sign);

        void ValidateCertificates(X509UseCase useCase, X509Certificate2Collection certificates, DateTime signingTime);

        DateTime GetUtcTimeStamp(X509UseCase useCase);

        void Initialize(ISecurityManager securityManager);

        System.Collections.Generic.IList<System.Security.Cryptography.X509Certificates.X509Certificate2> GetX509CircleOfTrust(PELTELOR.ElreVia.Core.Security.X509UseCase useCase, object arg1);
    }
}
