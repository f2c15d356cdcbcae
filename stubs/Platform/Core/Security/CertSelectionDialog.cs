// Stand-in for the platform (declared from what its callers use).
using System;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core.Security
{
    public class CertSelectionDialog
    {
        public CertSelectionDialog(X509Certificate2Collection existingCerts, X509UseCase useCase)
        {
        }
        public X509Certificate2Collection SelectedCertificates { get; set; }

        public DialogResult ShowDialog(IWin32Window arg0)
        {
            throw new NotImplementedException();
        }

        public DialogResult ShowDialog()
        {
            throw new NotImplementedException();
        }
    }
}
