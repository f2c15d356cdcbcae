using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.SecurityManager.UI
{
    /// <summary>
    /// The frame's status field of the security manager: whether the current user has a signing
    /// certificate with its private key. The security screen updates it; a double click opens it.
    /// </summary>
    [TypeGuid("{5D0C3E47-2A61-4F0B-9C7E-3B1A6E8D2F45}")]
    public class StatusField : ITextStatusField
    {
        private bool _bCertSelected;

        public StatusField()
        {
            Singleton = this;
        }

        /// <summary>The field the frame created last; null while there is none.</summary>
        internal static StatusField Singleton { get; private set; }

        internal void UpdateState(bool bCertSelected)
        {
            _bCertSelected = bCertSelected;
        }

        public string Text
        {
            get { return _bCertSelected ? Resources.StatusField_CertificateSelected : Resources.StatusField_NoCertificate; }
        }

        public Color ForeColor
        {
            get { return SystemColors.ControlText; }
        }

        public Color BackColor
        {
            get { return SystemColors.Control; }
        }

        public int Width
        {
            get { return 160; }
        }

        public bool Visible
        {
            get { return SecurityManager.Singleton != null && SecurityManager.Singleton.X509CertificateProvider is DefaultX509CertificateProvider; }
        }

        public ICommand DoubleClickCommand
        {
            get { return new ShowSecurityScreenCommand(); }
        }
    }
}
