// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Security
{
    public class CertSelectionDialog
    {
        public CertSelectionDialog(System.Security.Cryptography.X509Certificates.X509Certificate2Collection existingCerts, PELTELOR.ElreVia.Core.Security.X509UseCase useCase)
        {
        }
        public System.Security.Cryptography.X509Certificates.X509Certificate2Collection SelectedCertificates { get; set; }

        public System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.IWin32Window arg0)
        {
            throw new System.NotImplementedException();
        }

        public System.Windows.Forms.DialogResult ShowDialog()
        {
            throw new System.NotImplementedException();
        }
    }
}
