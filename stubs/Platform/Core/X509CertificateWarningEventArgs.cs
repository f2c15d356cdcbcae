// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.Core.Security;

namespace PELTELOR.ElreVia.Core
{
    public class X509CertificateWarningEventArgs : EventArgs
    {
        /// <summary>A warning of a use case about a file or stream (Info), with the certificates that could not be found.</summary>
        public X509CertificateWarningEventArgs(X509UseCase useCase, string stInfo, IList<X509Certificate2> certificates, IList<string> missingCertificates)
        {
            UseCase = useCase;
            Info = stInfo;
            Certificates = certificates;
            MissingCertificates = missingCertificates;
        }
        public object Info { get; set; }

        public X509UseCase UseCase { get; set; }

        public IList<X509Certificate2> Certificates { get; set; }

        public IList<string> MissingCertificates { get; set; }
    }
}
