// Stand-in for the platform (declared from what its callers use).
using System.Security.Cryptography.X509Certificates;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class CertNode
    {
        public CertNode(X509Certificate2 cert)
        {
        }
        public X509Certificate2 Certificate { get; set; }
    }
}
