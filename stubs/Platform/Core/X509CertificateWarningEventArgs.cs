// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.Core.Security;

namespace PELTELOR.ElreVia.Core
{
    public class X509CertificateWarningEventArgs : EventArgs
    {
        public X509CertificateWarningEventArgs(object visualizeSourceFile, string stFileToDecrypt, IList<X509Certificate2> arg2, IList<string> missingCertificates)
        {
        }
        public object Info { get; set; }

        public X509UseCase UseCase { get; set; }

        public IEnumerable<string> MissingCertificates { get; set; }
    }
}
