/*
 * Supplies the shared pictures and the certificate list behaviour used by the security screen,
 * CertSelectionDialog and DefaultProjectEncryptionControl. Pictures are read from embedded
 * resources on first use and cached by name in s_pictures, so each property returns the same
 * object every time. A certificate list is set up once with InitializeCertView, filled and
 * refilled with UpdateCertView, and wired to DoubleClickTreeView to open a certificate's details
 * through the security manager's X509 UI provider.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Security;

namespace PELTELOR.ElreVia.SecurityManager.UI
{
    /// <summary>
    /// The pictures of the security screen and its dialogs, and the certificate lists they show.
    /// </summary>
    internal static class UIHelper
    {
        /// <summary>
        /// Maps a resource file name to its loaded Icon or Bitmap; every read and write holds a
        /// lock on this dictionary. The objects are shared by all callers, so disposing one would
        /// break every later user.
        /// </summary>
        private static readonly Dictionary<string, object> s_pictures = new Dictionary<string, object>();

        internal static Icon ICON_SECURITY_SCREEN { get { return (Icon)Picture("SecurityScreen.ico"); } }

        internal static Bitmap BITMAP_SECURITY_ADD { get { return (Bitmap)Picture("SecurityAdd.bmp"); } }

        internal static Bitmap BITMAP_GENERIC_APP { get { return (Bitmap)Picture("GenericApp.bmp"); } }

        internal static Bitmap BITMAP_GENERIC_ARROW_UP { get { return (Bitmap)Picture("GenericArrowUp.bmp"); } }

        internal static Bitmap BITMAP_CERT { get { return (Bitmap)Picture("Cert.bmp"); } }

        internal static Bitmap BITMAP_CERT_STORE { get { return (Bitmap)Picture("CertStore.bmp"); } }

        internal static Bitmap BITMAP_CERT_STORE_OPEN { get { return (Bitmap)Picture("CertStoreOpen.bmp"); } }

        internal static Bitmap BITMAP_CERT_UNTRUSTED { get { return (Bitmap)Picture("CertUntrusted.bmp"); } }

        internal static Bitmap BITMAP_CERT_PRIV_KEY { get { return (Bitmap)Picture("CertPrivKey.bmp"); } }

        internal static Bitmap BITMAP_GENERIC_DELETE { get { return (Bitmap)Picture("GenericDelete.bmp"); } }

        internal static Bitmap BITMAP_GENERIC_DELETE_GREY { get { return (Bitmap)Picture("GenericDeleteGrey.bmp"); } }

        internal static Bitmap BITMAP_GENERIC_DEVICE { get { return (Bitmap)Picture("GenericDevice.bmp"); } }

        internal static Bitmap BITMAP_EMPTY { get { return (Bitmap)Picture("Empty.bmp"); } }

        internal static Bitmap BITMAP_GENERIC_SAVE { get { return (Bitmap)Picture("GenericSave.bmp"); } }

        /// <summary>
        /// Loads a picture embedded as PELTELOR.ElreVia.SecurityManager.UI.Resources.NAME once and
        /// hands out the same object afterwards.
        /// </summary>
        private static object Picture(string stName)
        {
            // Lookup and load happen under one lock, so two first requests for the same name still
            // load it only once.
            lock (s_pictures)
            {
                object picture;
                if (!s_pictures.TryGetValue(stName, out picture))
                {
                    // The manifest name is the namespace prefix plus the file name, e.g.
                    // SecurityAdd.bmp becomes
                    // PELTELOR.ElreVia.SecurityManager.UI.Resources.SecurityAdd.bmp.
                    using (var stream = typeof(UIHelper).Assembly.GetManifestResourceStream("PELTELOR.ElreVia.SecurityManager.UI.Resources." + stName))
                    {
                        // The extension alone picks the type, case ignored: a name ending in .ICO
                        // loads as an Icon, anything else as a Bitmap, and the calling property's
                        // cast must match.
                        if (stName.EndsWith(".ico", StringComparison.OrdinalIgnoreCase))
                            picture = new Icon(stream);
                        else
                            picture = new Bitmap(stream);
                    }
                    // Stored only after a successful load; a name whose load throws is not cached
                    // and is tried again on the next request.
                    s_pictures[stName] = picture;
                }
                return picture;
            }
        }

        /// <summary>
        /// Gives a tree table view the columns of a certificate list (the certificate, issued for,
        /// issued by, valid from, valid until, thumbprint) and fills the space of its parent.
        /// </summary>
        internal static void InitializeCertView(TreeTableView view)
        {
            var model = new DefaultTreeTableModel();
            // The first column has an empty heading and an icon renderer and stands for the
            // certificate row itself; the other five are plain text labels.
            model.AddColumn(string.Empty, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, false);
            model.AddColumn(Resources.CertColumn_IssuedFor, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            model.AddColumn(Resources.CertColumn_IssuedBy, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            model.AddColumn(Resources.CertColumn_ValidFrom, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            model.AddColumn(Resources.CertColumn_ValidUntil, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            model.AddColumn(Resources.CertColumn_Thumbprint, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            view.Model = model;
            view.Dock = DockStyle.Fill;
            view.KeepColumnWidthsAdjusted = true;
            // Single selection is the default; CertSelectionDialog switches multi-select on after
            // calling this.
            view.MultiSelect = false;
            view.ShowLines = false;
            view.ShowRootLines = false;
            view.GridLines = true;
            // Editing is off and double click opens no editor, which leaves the DoubleClick event
            // to DoubleClickTreeView.
            view.OpenEditOnDblClk = false;
            view.ReadOnly = true;
        }

        /// <summary>
        /// Lists the given certificates in a view that InitializeCertView prepared; a null
        /// collection empties it.
        /// </summary>
        internal static void UpdateCertView(TreeTableView view, X509Certificate2Collection certs, string stThumbprint, X509UseCase useCase)
        {
            // The cast needs the DefaultTreeTableModel that InitializeCertView installed; a view
            // with another model throws InvalidCastException here.
            var model = (DefaultTreeTableModel)view.Model;
            // Existing rows are dropped first, so each call shows exactly the given collection in
            // its order and merges nothing.
            model.ClearRootNodes();
            if (certs != null)
            {
                foreach (X509Certificate2 cert in certs)
                    model.AddRootNode(new CertNode(cert));
            }
        }

        /// <summary>
        /// A double click on a certificate of a list shows its details.
        /// </summary>
        internal static void DoubleClickTreeView(object sender, EventArgs e)
        {
            var view = sender as TreeTableView;
            // Details open only for exactly one selected row; none or several selected does
            // nothing.
            if (view == null || view.SelectedNodes == null || view.SelectedNodes.Count != 1)
                return;
            var node = view.GetModelNode(view.SelectedNodes[0]) as CertNode;
            // The provider is used only if it implements IX509UIService; otherwise the double
            // click is ignored.
            var uiService = SecurityManager.Singleton.X509UIProvider as IX509UIService;
            if (node != null && node.Certificate != null && uiService != null)
                uiService.DisplayCertificateDetails(node.Certificate, view.Handle);
        }
    }
}
