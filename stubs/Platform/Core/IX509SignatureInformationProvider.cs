// Stand-in for the platform (declared from what its callers use).
using System;
using System.Security.Cryptography.X509Certificates;

namespace PELTELOR.ElreVia.Core
{
    public interface IX509SignatureInformationProvider
    {
        string SigningInformation { get; set; }

        DateTime TimeStampUtc { get; set; }

        void SetCertificates(X509Certificate2Collection arg0);
    }
}
