// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class CertNode
    {
        public CertNode(System.Security.Cryptography.X509Certificates.X509Certificate2 cert)
        {
        }
        public System.Security.Cryptography.X509Certificates.X509Certificate2 Certificate { get; set; }
    }
}
