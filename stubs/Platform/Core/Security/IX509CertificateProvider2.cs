// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace PELTELOR.ElreVia.Core.Security
{
    public interface IX509CertificateProvider2 : IX509CertificateProvider
    {
        X509Certificate2 GetCertForThumbprint(X509UseCase useCase, string thumbprint, out string certStoreName);

        bool VerifyCertificate(X509UseCase useCase, X509Certificate2 foundCertificate, DateTime now, out bool bCertExpired, out bool bWrongKeyUsage);
        X509Certificate2Collection CollectCertificates(X509UseCase useCase, IList<string> thumbprints);
    }
}
