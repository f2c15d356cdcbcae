// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class X509CertificateWarningEventArgs : System.EventArgs
    {
        public X509CertificateWarningEventArgs(object visualizeSourceFile, string stFileToDecrypt, System.Collections.Generic.IList<System.Security.Cryptography.X509Certificates.X509Certificate2> arg2, System.Collections.Generic.IList<string> missingCertificates)
        {
        }
        public object Info { get; set; }

        public PELTELOR.ElreVia.Core.Security.X509UseCase UseCase { get; set; }

        public System.Collections.Generic.IEnumerable<string> MissingCertificates { get; set; }
    }
}
