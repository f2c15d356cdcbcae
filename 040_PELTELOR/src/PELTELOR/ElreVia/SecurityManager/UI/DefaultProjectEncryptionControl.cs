/*
 * Holds a project's circle of trust as an editable certificate list. Initialize loads it from the
 * object manager for a project handle, the add and remove buttons change the in-memory collection
 * _certs, and Save writes it back and enables project encryption. The view is only a picture of
 * _certs: every change goes through Refill, which lists the whole collection again. Initialize has
 * to come before Save, because Save uses the handle that Initialize stores.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Security;

namespace PELTELOR.ElreVia.SecurityManager.UI
{
    /// <summary>
    /// The certificates a project is encrypted for (its circle of trust): shown, added through the
    /// certificate selection and removed; Save hands them to the object manager.
    /// </summary>
    public class DefaultProjectEncryptionControl : UserControl, IX509ProjectEncryptionControl
    {
        private readonly TreeTableView _treeTableView = new TreeTableView();
        /// <summary>
        /// The working set Save writes; AddCertificates skips thumbprints already present, so
        /// certificates added through the dialog never repeat.
        /// </summary>
        private readonly X509Certificate2Collection _certs = new X509Certificate2Collection();
        /// <summary>
        /// -1 until Initialize stores the project handle.
        /// </summary>
        private int _nProjectHandle = -1;

        public DefaultProjectEncryptionControl()
        {
            UIHelper.InitializeCertView(_treeTableView);
            _treeTableView.DoubleClick += UIHelper.DoubleClickTreeView;
            var add = new Button { Image = UIHelper.BITMAP_SECURITY_ADD, Width = 28, Height = 28 };
            var remove = new Button { Image = UIHelper.BITMAP_GENERIC_DELETE, Width = 28, Height = 28 };
            add.Click += delegate { AddCertificates(); };
            remove.Click += delegate { RemoveSelected(); };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Right, FlowDirection = FlowDirection.TopDown, Width = 36 };
            buttons.Controls.Add(add);
            buttons.Controls.Add(remove);
            Dock = DockStyle.Fill;
            // The list is added before the right-hand button panel so the panel claims its edge
            // first and the list fills the rest.
            Controls.Add(_treeTableView);
            Controls.Add(buttons);
        }

        public Control Control
        {
            // The host reaches the control through the interface; it is the control itself.
            get { return this; }
        }

        /// <summary>The certificates shown.</summary>
        internal X509Certificate2Collection Certificates
        {
            get { return _certs; }
        }

        public void Initialize(int nProjectHandle)
        {
            _nProjectHandle = nProjectHandle;
            // Clearing first means a second Initialize, for instance for another project, replaces
            // the list instead of adding to it.
            _certs.Clear();
            IList<X509Certificate2> circleOfTrust = APEnvironment.ObjectMgr.GetX509CircleOfTrust(nProjectHandle);
            // A null circle of trust leaves the list empty.
            if (circleOfTrust != null)
            {
                foreach (X509Certificate2 cert in circleOfTrust)
                    _certs.Add(cert);
            }
            Refill();
        }

        /// <summary>
        /// Encrypts the project for the shown certificates; without any, nothing is saved and the
        /// message says why.
        /// </summary>
        public bool Save(ref string stMessage, ref Control failedControl)
        {
            // An empty list is refused before anything reaches the object manager, and the list is
            // named as the control to point the user at.
            if (_certs.Count == 0)
            {
                stMessage = Resources.Error_FileEncryption_NoCertificate;
                failedControl = _treeTableView;
                return false;
            }
            try
            {
                // The object manager receives the certificates as a List, copied from the
                // collection in its order.
                var circleOfTrust = new List<X509Certificate2>();
                foreach (X509Certificate2 cert in _certs)
                    circleOfTrust.Add(cert);
                APEnvironment.ObjectMgr.EnableX509ProjectEncryption(_nProjectHandle, circleOfTrust);
                // The project is marked dirty only after encryption was enabled without throwing,
                // so a failure leaves its dirty state alone.
                APEnvironment.Engine.Projects.GetProjectByHandle(_nProjectHandle).SetDirty();
                return true;
            }
            catch (Exception ex)
            {
                // Any failure of enabling encryption or of finding the project is reported through
                // the message and the list and not thrown on to the caller.
                stMessage = ex.Message;
                failedControl = _treeTableView;
                return false;
            }
        }

        private void AddCertificates()
        {
            // The current certificates are passed in so they are listed too; picking them again
            // changes nothing because of the thumbprint check below.
            var dialog = new CertSelectionDialog(_certs, X509UseCase.X509UseCaseProjectEncryption);
            if (dialog.ShowDialog(this) == DialogResult.OK && dialog.SelectedCertificates != null)
            {
                foreach (X509Certificate2 cert in dialog.SelectedCertificates)
                {
                    // Example: the list holds A and the user picks A and B; A's thumbprint is
                    // already present, so only B is added.
                    if (_certs.Find(X509FindType.FindByThumbprint, cert.Thumbprint, false).Count == 0)
                        _certs.Add(cert);
                }
                Refill();
            }
        }

        private void RemoveSelected()
        {
            // All selected rows are removed in one pass; rows without a certificate node are
            // ignored, and with nothing selected the list is still redrawn.
            foreach (TreeTableViewNode viewNode in _treeTableView.SelectedNodes)
            {
                var node = _treeTableView.GetModelNode(viewNode) as CertNode;
                if (node != null && node.Certificate != null)
                    _certs.Remove(node.Certificate);
            }
            Refill();
        }

        private void Refill()
        {
            // Rebuilds the view from _certs; the view never tracks changes to the collection by
            // itself.
            UIHelper.UpdateCertView(_treeTableView, _certs, string.Empty, X509UseCase.X509UseCaseProjectEncryption);
        }
    }
}
