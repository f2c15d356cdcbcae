/*
 * Offers the certificates of the current user's stores, together with any passed in, in a
 * multi-select list and reports which ones were picked. The constructor builds the list once
 * through CollectCertificates and UIHelper, so the stores are read only when the dialog is
 * created. Clicking OK, or pressing Enter, copies the selected rows into _selected before
 * ShowDialog returns; the caller then reads SelectedCertificates, which stays null after Cancel.
 * DefaultProjectEncryptionControl passes its current certificates in, so they are listed first and
 * can be picked again.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Security;

namespace PELTELOR.ElreVia.SecurityManager.UI
{
    /// <summary>
    /// Lists the certificates of the current user's stores (and those already chosen); OK hands
    /// back the ones selected in the list.
    /// </summary>
    public class CertSelectionDialog : Form
    {
        /// <summary>The stores whose certificates are offered, the controller certificates last.</summary>
        private static readonly string[] s_storeNames =
        {
            StoreName.My.ToString(), StoreName.TrustedPeople.ToString(), StoreName.AddressBook.ToString(), "Controller Certificates"
        };

        private readonly TreeTableView _treeTableView = new TreeTableView();
        private readonly X509UseCase _useCase;
        /// <summary>
        /// Set only by the OK handler; null until then, and it stays null if the dialog is
        /// cancelled or closed another way.
        /// </summary>
        private X509Certificate2Collection _selected;

        public CertSelectionDialog(X509Certificate2Collection existingCerts, X509UseCase useCase)
        {
            _useCase = useCase;
            Text = Resources.CertSelectionDialog_Caption;
            Width = 640;
            Height = 360;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;

            UIHelper.InitializeCertView(_treeTableView);
            // InitializeCertView sets MultiSelect to false, so switching it on has to come after
            // that call, not before.
            _treeTableView.MultiSelect = true;
            _treeTableView.DoubleClick += UIHelper.DoubleClickTreeView;
            // The list is filled once here; the stores are not read again while the dialog is
            // open.
            UIHelper.UpdateCertView(_treeTableView, CollectCertificates(existingCerts), string.Empty, useCase);

            var ok = new Button { Text = Resources.Generic_OK, DialogResult = DialogResult.OK, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
            var cancel = new Button { Text = Resources.Generic_Cancel, DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
            // RightToLeft flow puts Cancel, added first, at the right edge and OK to its left.
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            // Runs when OK is clicked or triggered through AcceptButton, before the form closes
            // because of the button's DialogResult, so SelectedCertificates is ready when
            // ShowDialog returns.
            ok.Click += delegate { _selected = SelectedInList(); };
            AcceptButton = ok;
            CancelButton = cancel;
            // The filling list is added before the bottom panel; docking lays out the later-added
            // panel first, so the list takes only the space left above the buttons.
            Controls.Add(_treeTableView);
            Controls.Add(buttons);
        }

        /// <summary>The certificates selected when the dialog was closed with OK; null before.</summary>
        public X509Certificate2Collection SelectedCertificates
        {
            get { return _selected; }
        }

        /// <summary>The chosen certificates first, then each certificate of the stores once.</summary>
        internal static X509Certificate2Collection CollectCertificates(X509Certificate2Collection existingCerts)
        {
            // Passed-in certificates go in first and unfiltered, so they keep their place even
            // when a store holds the same certificate.
            var certs = new X509Certificate2Collection();
            if (existingCerts != null)
                certs.AddRange(existingCerts);
            foreach (string stStoreName in s_storeNames)
            {
                X509Store store = new X509Store(stStoreName, StoreLocation.CurrentUser);
                try
                {
                    // OpenExistingOnly makes a missing store throw instead of being created; the
                    // catch below turns that into no certificates from that store.
                    store.Open(OpenFlags.OpenExistingOnly | OpenFlags.ReadOnly);
                    foreach (X509Certificate2 cert in store.Certificates)
                    {
                        // Duplicates are found by thumbprint against everything gathered so far,
                        // including earlier stores; validOnly false also matches expired or
                        // untrusted certificates. Example: a certificate passed in and also held
                        // in My and TrustedPeople ends up in the result once, as the passed-in
                        // copy.
                        if (certs.Find(X509FindType.FindByThumbprint, cert.Thumbprint, false).Count == 0)
                            certs.Add(cert);
                    }
                }
                catch
                {
                    // a store that does not exist offers nothing
                }
                finally
                {
                    // Close runs whether Open succeeded or threw, so each store object is released
                    // before the next one is opened.
                    store.Close();
                }
            }
            return certs;
        }

        /// <summary>
        /// Gathers the certificates behind the selected rows; rows whose model node is not a
        /// CertNode or has no certificate are skipped, so an empty selection gives an empty
        /// collection, never null.
        /// </summary>
        private X509Certificate2Collection SelectedInList()
        {
            var certs = new X509Certificate2Collection();
            foreach (TreeTableViewNode viewNode in _treeTableView.SelectedNodes)
            {
                var node = _treeTableView.GetModelNode(viewNode) as CertNode;
                if (node != null && node.Certificate != null)
                    certs.Add(node.Certificate);
            }
            return certs;
        }
    }
}
