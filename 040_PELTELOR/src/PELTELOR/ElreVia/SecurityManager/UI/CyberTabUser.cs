/*
 * Lets the user manage X.509 user profiles: choose a profile, assign its signing, encryption and
 * communication certificates, and set the enforcement options of the current user. The constructor
 * builds three certificate tree views and calls Reload, which fills the profile combo box from the
 * SecurityManager's current user and the profiles stored through Options, then shows the selected
 * profile's certificates. Each event handler changes the current user held by
 * SecurityManager.Singleton, then calls Save, which writes every profile in the combo box, and
 * then UpdateControlStates, which syncs the checkboxes, delete buttons and status field. The
 * shared _bUpdating flag is raised around programmatic control changes so that the change handlers
 * return early instead of writing back and saving.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SecurityManager.UI
{
    public partial class CyberTabUser : UserControl
    {
        #region members

        /// <summary>
        /// Each view shows the certificate of one use case for the displayed profile. Its root's
        /// child count decides whether the delete button is enabled, and Add Profile copies the
        /// shown certificate from it.
        /// </summary>
        private readonly TreeTableView _treeTableSignature = new TreeTableView();
        private readonly TreeTableView _treeTableEncryption = new TreeTableView();
        private readonly TreeTableView _treeTableCommunication = new TreeTableView();
        /// <summary>
        /// True while code changes the combo box or checkboxes itself. Every change handler returns
        /// at once while it is set, so filling the combo or syncing checkboxes does not change the
        /// current user or trigger Save. It is reset in finally blocks or right after the guarded
        /// block.
        /// </summary>
        private bool _bUpdating;
        #endregion

        /// <summary>
        /// InitializeComponent must run first because it creates every control used below. Reload
        /// runs only after the three tree views are placed in their panels, because it fills those
        /// views.
        /// </summary>
        public CyberTabUser()
        {
            InitializeComponent();

            // The text is cleared so these buttons show only their icon; the tooltips set below
            // give their meaning.
            _btnAddProfile.Text = String.Empty;
            _btnDeleteProfile.Text = String.Empty;
            // The select buttons already get a bitmap in InitializeComponent; the UIHelper images
            // assigned here replace it, since they are set later.
            _btnAddProfile.Image = UIHelper.BITMAP_SECURITY_ADD;
            _btnDeleteProfile.Image = UIHelper.BITMAP_GENERIC_DELETE;
            _btnSelectSignature.Image = UIHelper.BITMAP_CERT_STORE_OPEN;
            _btnSelectEncryption.Image = UIHelper.BITMAP_CERT_STORE_OPEN;
            _btnSelectCommunication.Image = UIHelper.BITMAP_CERT_STORE_OPEN;
            _btnDeleteCommunication.Text = String.Empty;
            _btnDeleteCommunication.Image = UIHelper.BITMAP_GENERIC_DELETE;
            _btnDeleteEncryption.Text = String.Empty;
            _btnDeleteEncryption.Image = UIHelper.BITMAP_GENERIC_DELETE;
            _btnDeleteSignature.Text = String.Empty;
            _btnDeleteSignature.Image = UIHelper.BITMAP_GENERIC_DELETE;

            // Signature
            UIHelper.InitializeCertView(_treeTableSignature);
            _treeTableSignature.DoubleClick += UIHelper.DoubleClickTreeView;
            // The view is placed inside the designer panel, so its position and size come from the
            // panel's resource layout.
            _panelSignature.Controls.Add(_treeTableSignature);

            // Encryption
            UIHelper.InitializeCertView(_treeTableEncryption);
            _treeTableEncryption.DoubleClick += UIHelper.DoubleClickTreeView;
            _panelEncryption.Controls.Add(_treeTableEncryption);

            // Communication UserAuthentication
            UIHelper.InitializeCertView(_treeTableCommunication);
            _treeTableCommunication.DoubleClick += UIHelper.DoubleClickTreeView;
            _panelCommunication.Controls.Add(_treeTableCommunication);

            // Tooltips are set only for the select and profile buttons; the delete buttons get
            // none.
            _tooltip.SetToolTip(_btnSelectSignature, Resources.SelectCertificate_DigitalSignature);
            _tooltip.SetToolTip(_btnSelectEncryption, Resources.SelectCertificate_Encryption);
            _tooltip.SetToolTip(_btnSelectCommunication, Resources.Selectcertificate_EncryptedCommunication);
            _tooltip.SetToolTip(_btnAddProfile, Resources.ToolTip_AddUserProfile);
            _tooltip.SetToolTip(_btnDeleteProfile, Resources.ToolTip_DeleteUserProfile);

            // Reload runs with _bUpdating raised, so selecting index 0 does not go through
            // _cbProfile_SelectedIndexChanged and does not change the current user.
            Reload();

            // Communication encryption is hidden for now.
            label1.Visible = false;
            // The hidden controls stay in their group box, and Reload and UpdateControlStates
            // still fill the communication view and set its delete button.
            _btnSelectCommunication.Visible = false;
            _btnDeleteCommunication.Visible = false;
            _panelCommunication.Visible = false;
            // also align the two embedded group boxes accordingly
            _grbUserProfile.Size = new Size(_grbUserProfile.Size.Width, label1.Location.Y - 5);
            // Worked example: with label1 at Y = 200, the profile group box becomes 195 pixels
            // high, ending above the hidden row, and the security group box moves to Y = 195 + 5 =
            // 200 at the profile group's X.
            _grbSecurityLevel.Location = new Point(_grbUserProfile.Location.X, _grbUserProfile.Size.Height + 5);
        }

        #region public methods
        /// <summary>
        /// Rebuilds the profile list from scratch. The current user goes first if it is an
        /// X509User, then the stored profiles whose name differs from it. A default profile named
        /// after the Windows account is added if the list would be empty. Index 0 is then selected,
        /// and its three thumbprints are looked up to fill the certificate views. An empty
        /// thumbprint or an unknown certificate leaves that view's collection empty.
        /// </summary>
        internal void Reload()
        {
            try
            {
                // Raised before Items.Clear, because clearing the items and setting SelectedIndex
                // both raise SelectedIndexChanged.
                _bUpdating = true;

                _cbUserProfile.Items.Clear();

                // Insert current user always with default called as system user...
                // Defaults
                string strCurrentUser = null;
                X509Certificate2Collection certsSignature = new X509Certificate2Collection();
                X509Certificate2Collection certsEncryption = new X509Certificate2Collection();
                X509Certificate2Collection certsCommunication = new X509Certificate2Collection();
                // Stored profiles are read again on every call; a null or empty result is handled
                // below.
                IList<X509User> listUsers = Options.ReadX509UsersFromOptionXml();
                // The is test is false for null, so without a current user the combo starts with
                // the stored profiles only.
                if (SecurityManager.Singleton.CurrentUser is X509User)
                {
                    _cbUserProfile.Items.Add(SecurityManager.Singleton.CurrentUser);
                    strCurrentUser = SecurityManager.Singleton.CurrentUser.Name;
                }

                if (listUsers != null && listUsers.Count > 0)
                {
                    foreach (X509User user in listUsers)
                    {
                        // Duplicates are found by name only, and the in-memory current user wins
                        // over its stored copy. Example: current user "alice" and stored ["alice",
                        // "bob"] give the entries "alice" (the current user object) and "bob".
                        if (user.Name != strCurrentUser)
                        {
                            _cbUserProfile.Items.Add(user);
                        }
                    }
                }

                // Makes sure there is at least one entry, so selecting index 0 and the casts below
                // cannot fail for lack of an item.
                if (_cbUserProfile.Items.Count == 0)
                {
                    _cbUserProfile.Items.Add(new X509User(Environment.UserName, String.Empty, String.Empty, String.Empty));
                }

                // Index 0 holds the current user whenever it is an X509User, so the shown profile
                // matches the SecurityManager's user in that case.
                _cbUserProfile.SelectedIndex = 0;

                // Selected item is current default user, get certificates
                if (!String.IsNullOrEmpty(((X509User)_cbUserProfile.SelectedItem).SignatureThumbprint))
                {
                    // A null result leaves the empty collection in place, while the thumbprint
                    // string is still passed to UpdateCertView below.
                    X509Certificate2 signCert = SecurityManager.Singleton.X509CertificateProvider.GetCertForThumbprint(X509UseCase.Signing, ((X509User)_cbUserProfile.SelectedItem).SignatureThumbprint);
                    if (signCert != null)
                    {
                        certsSignature = new X509Certificate2Collection(signCert);
                    }
                }

                if (!String.IsNullOrEmpty(((X509User)_cbUserProfile.SelectedItem).CryptoThumbprint))
                {
                    X509Certificate2 encCert = SecurityManager.Singleton.X509CertificateProvider.GetCertForThumbprint(X509UseCase.Decrypt, ((X509User)_cbUserProfile.SelectedItem).CryptoThumbprint);
                    if (encCert != null)
                    {
                        certsEncryption = new X509Certificate2Collection(encCert);
                    }
                }

                if (!String.IsNullOrEmpty(((X509User)_cbUserProfile.SelectedItem).UserAuthenticationThumbprint))
                {
                    X509Certificate2 commCert = SecurityManager.Singleton.X509CertificateProvider.GetCertForThumbprint(X509UseCase.UserAuthentication, ((X509User)_cbUserProfile.SelectedItem).UserAuthenticationThumbprint);
                    if (commCert != null)
                    {
                        certsCommunication = new X509Certificate2Collection(commCert);
                    }
                }

                // Each view gets the found certificate, or an empty collection, together with the
                // profile's thumbprint and use case.
                UIHelper.UpdateCertView(_treeTableSignature, certsSignature, ((X509User)_cbUserProfile.SelectedItem).SignatureThumbprint, X509UseCase.Signing);
                UIHelper.UpdateCertView(_treeTableEncryption, certsEncryption, ((X509User)_cbUserProfile.SelectedItem).CryptoThumbprint, X509UseCase.Encrypt);
                UIHelper.UpdateCertView(_treeTableCommunication, certsCommunication, ((X509User)_cbUserProfile.SelectedItem).UserAuthenticationThumbprint, X509UseCase.UserAuthentication);

                // UpdateControlStates raises and clears _bUpdating by itself; it is the last step
                // of the try block, and the finally below clears the flag again.
                UpdateControlStates();
            }
            finally
            {
                // Cleared even when a lookup throws, so the change handlers keep working
                // afterwards.
                _bUpdating = false;
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// Syncs the controls from SecurityManager.Singleton.CurrentUser, not from the combo
        /// selection. For an X509User it loads the five enforcement flags into the checkboxes and
        /// checks whether its signing certificate has a private key. Otherwise it disables and
        /// clears the security group. Runs under _bUpdating so that setting Checked does not write
        /// back through the handlers.
        /// </summary>
        private void UpdateControlStates()
        {
            try
            {
                _bUpdating = true;
                bool bCertSelected = false;

                if ((SecurityManager.Singleton.CurrentUser is X509User) == true)
                {
                    _grbSecurityLevel.Enabled = true;
                    _cbxCommEncryption.Checked = ((X509User)SecurityManager.Singleton.CurrentUser).IsCommEncryptionEnforced;
                    _cbxProjectEncryption.Checked = ((X509User)SecurityManager.Singleton.CurrentUser).IsProjectEncryptionEnforced;
                    _cbxProjectSignature.Checked = ((X509User)SecurityManager.Singleton.CurrentUser).IsProjectSignatureEnforced;
                    _cbxBootAppEncryption.Checked = ((X509User)SecurityManager.Singleton.CurrentUser).IsBootAppEncryptionEnforced;
                    // Boot-app signature can be changed only while boot-app encryption is checked.
                    // Unchecking encryption also clears the signature flag in
                    // _cbxBootProjectEncryption_CheckedChanged.
                    _cbxBootAppSignature.Enabled = _cbxBootAppEncryption.Checked;
                    _cbxBootAppSignature.Checked = ((X509User)SecurityManager.Singleton.CurrentUser).IsBootAppSignatureEnforced;

                    // check if certificate used for signing has private key
                    X509Certificate2 cert = SecurityManager.Singleton.X509CertificateProvider.GetCertForThumbprint(X509UseCase.Signing, SecurityManager.Singleton.CurrentUser2.SignatureThumbprint);
                    // Counts as selected only if the certificate is found and has a private key; a
                    // certificate that carries only a public key reports false.
                    bCertSelected = cert != null && cert.HasPrivateKey;
                }
                else
                {
                    _grbSecurityLevel.Enabled = false;
                    _cbxCommEncryption.Checked = false;
                    _cbxProjectEncryption.Checked = false;
                    _cbxProjectSignature.Checked = false;
                    _cbxBootAppEncryption.Checked = false;
                    _cbxBootAppSignature.Checked = false;
                }

                // Delete buttons only if single item
                _btnDeleteSignature.Enabled = _treeTableSignature.Model.Sentinel.ChildCount == 1;
                // Enabled only when the view shows exactly one certificate, the same test the
                // delete handlers repeat. Zero or several children leave the button disabled.
                _btnDeleteEncryption.Enabled = _treeTableEncryption.Model.Sentinel.ChildCount == 1;
                _btnDeleteCommunication.Enabled = _treeTableCommunication.Model.Sentinel.ChildCount == 1;

                // The status field is updated only when its singleton exists; otherwise the result
                // in bCertSelected is dropped.
                if (StatusField.Singleton != null)
                {
                    StatusField.Singleton.UpdateState(bCertSelected);
                }
            }
            finally
            {
                _bUpdating = false;
            }
        }

        /// <summary>
        /// Save changes to files
        /// </summary>
        internal void Save()
        {
            // Nothing is written unless the selection is an X509User. Otherwise the selected
            // profile goes first and the other entries follow in combo order. Example: entries [A,
            // B, C] with B selected are written as [B, A, C].
            if (_cbUserProfile.SelectedItem is X509User)
            {
                IList<X509User> users = new LList<X509User>();
                users.Add((X509User)_cbUserProfile.SelectedItem);
                if (_cbUserProfile.Items.Count > 1)
                {
                    // The selected index is skipped because that profile was already added first;
                    // with a single entry the list holds only it.
                    for (int i = 0; i < _cbUserProfile.Items.Count; i++)
                    {
                        if (i != _cbUserProfile.SelectedIndex)
                        {
                            users.Add((X509User)_cbUserProfile.Items[i]);
                        }
                    }
                }
                Options.WriteX509ToOptionXml(users);
            }
        }
        #endregion

        #region eventHandler
        /// <summary>
        /// Opens the certificate dialog with the current signing certificate preselected if it can
        /// be found. On OK with exactly one certificate, the current user's signature thumbprint is
        /// set, or a new user named after the Windows account is created if there is none. OK with
        /// no single certificate clears the thumbprint. Cancel changes nothing and saves nothing.
        /// </summary>
        private void _btnSelectSignature_Click(object sender, EventArgs e)
        {
            X509Certificate2Collection certsSelected = null;

            if (SecurityManager.Singleton.CurrentUser2 != null && !String.IsNullOrEmpty(SecurityManager.Singleton.CurrentUser2.SignatureThumbprint))
            {
                X509Certificate2 cert = SecurityManager.Singleton.X509CertificateProvider.GetCertForThumbprint(X509UseCase.Signing, SecurityManager.Singleton.CurrentUser2.SignatureThumbprint);
                if (cert != null)
                {
                    certsSelected = new X509Certificate2Collection(cert);
                }
            }

            // certsSelected stays null when there is no thumbprint or the certificate is not
            // found, so the dialog opens with nothing preselected.
            CertSelectionDialog certSelDlg = new CertSelectionDialog(certsSelected, X509UseCase.Signing);
            if (certSelDlg.ShowDialog() == DialogResult.OK)
            {
                if (certSelDlg.SelectedCertificates != null && certSelDlg.SelectedCertificates.Count == 1)
                {
                    X509Certificate2 cert = certSelDlg.SelectedCertificates[0];

                    //Insert or update profile
                    if (SecurityManager.Singleton.CurrentUser == null)
                    {
                        // The new user carries only the signature thumbprint and becomes the
                        // current user; it is not added to _cbUserProfile here.
                        SecurityManager.Singleton.CurrentUser = new X509User(Environment.UserName, cert.Thumbprint, String.Empty, String.Empty);
                    }
                    else
                    {
                        SecurityManager.Singleton.CurrentUser2.SignatureThumbprint = cert.Thumbprint;
                    }
                    UIHelper.UpdateCertView(_treeTableSignature, certSelDlg.SelectedCertificates, cert.Thumbprint, X509UseCase.Signing);
                }
                else if (SecurityManager.Singleton.CurrentUser2 != null)
                {
                    // Reached on OK with zero or several certificates: the assignment is removed
                    // and the view emptied.
                    SecurityManager.Singleton.CurrentUser2.SignatureThumbprint = String.Empty;
                    UIHelper.UpdateCertView(_treeTableSignature, null, String.Empty, X509UseCase.Signing);
                }
                // Save runs before UpdateControlStates, so the stored profiles already hold the
                // new thumbprint when the status and delete button are refreshed from the updated
                // view.
                Save();
                UpdateControlStates();
            }
        }

        /// <summary>
        /// Same flow as the signature selection, for CryptoThumbprint. The stored certificate is
        /// looked up with the Decrypt use case, while the dialog and view use Encrypt.
        /// </summary>
        private void _btnSelectEncryption_Click(object sender, EventArgs e)
        {
            X509Certificate2Collection certsSelected = null;

            if (SecurityManager.Singleton.CurrentUser2 != null && !String.IsNullOrEmpty(SecurityManager.Singleton.CurrentUser2.CryptoThumbprint))
            {
                X509Certificate2 cert = SecurityManager.Singleton.X509CertificateProvider.GetCertForThumbprint(X509UseCase.Decrypt, SecurityManager.Singleton.CurrentUser2.CryptoThumbprint);
                if (cert != null)
                {
                    certsSelected = new X509Certificate2Collection(cert);
                }
            }

            CertSelectionDialog certSelDlg = new CertSelectionDialog(certsSelected, X509UseCase.Encrypt);
            if (certSelDlg.ShowDialog() == DialogResult.OK)
            {
                if (certSelDlg.SelectedCertificates != null && certSelDlg.SelectedCertificates.Count == 1)
                {
                    X509Certificate2 cert = certSelDlg.SelectedCertificates[0];

                    //Insert or update profile
                    if (SecurityManager.Singleton.CurrentUser == null)
                    {
                        SecurityManager.Singleton.CurrentUser = new X509User(Environment.UserName, String.Empty, cert.Thumbprint, String.Empty);
                    }
                    else
                    {
                        SecurityManager.Singleton.CurrentUser2.CryptoThumbprint = cert.Thumbprint;
                    }
                    UIHelper.UpdateCertView(_treeTableEncryption, certSelDlg.SelectedCertificates, cert.Thumbprint, X509UseCase.Encrypt);
                }
                else if (SecurityManager.Singleton.CurrentUser2 != null)
                {
                    SecurityManager.Singleton.CurrentUser2.CryptoThumbprint = String.Empty;
                    UIHelper.UpdateCertView(_treeTableEncryption, null, String.Empty, X509UseCase.Encrypt);
                }
                Save();
                UpdateControlStates();
            }
        }

        /// <summary>
        /// Same flow as the signature selection, but it reads and writes
        /// UserAuthenticationThumbprint through CurrentUser. Its button is hidden by the
        /// constructor.
        /// </summary>
        private void _btnSelectCommunication_Click(object sender, EventArgs e)
        {
            X509Certificate2Collection certsSelected = null;

            if (SecurityManager.Singleton.CurrentUser != null && !String.IsNullOrEmpty(SecurityManager.Singleton.CurrentUser.UserAuthenticationThumbprint))
            {
                X509Certificate2 cert = SecurityManager.Singleton.X509CertificateProvider.GetCertForThumbprint(X509UseCase.UserAuthentication, SecurityManager.Singleton.CurrentUser.UserAuthenticationThumbprint);
                if (cert != null)
                {
                    certsSelected = new X509Certificate2Collection(cert);
                }
            }

            CertSelectionDialog certSelDlg = new CertSelectionDialog(certsSelected, X509UseCase.UserAuthentication);
            if (certSelDlg.ShowDialog() == DialogResult.OK)
            {
                if (certSelDlg.SelectedCertificates != null && certSelDlg.SelectedCertificates.Count == 1)
                {
                    X509Certificate2 cert = certSelDlg.SelectedCertificates[0];

                    //Insert or update profile
                    if (SecurityManager.Singleton.CurrentUser == null)
                    {
                        SecurityManager.Singleton.CurrentUser = new X509User(Environment.UserName, String.Empty, String.Empty, cert.Thumbprint);
                    }
                    else
                    {
                        SecurityManager.Singleton.CurrentUser.UserAuthenticationThumbprint = cert.Thumbprint;
                    }
                    UIHelper.UpdateCertView(_treeTableCommunication, certSelDlg.SelectedCertificates, cert.Thumbprint, X509UseCase.UserAuthentication);
                }
                else if (SecurityManager.Singleton.CurrentUser != null)
                {
                    SecurityManager.Singleton.CurrentUser.UserAuthenticationThumbprint = String.Empty;
                    UIHelper.UpdateCertView(_treeTableCommunication, null, String.Empty, X509UseCase.UserAuthentication);
                }
                Save();
                UpdateControlStates();
            }
        }

        /// <summary>
        /// Asks for a profile name; cancel or an empty name adds nothing. The new profile copies
        /// the certificates shown in the three views and the current checkbox states, so it starts
        /// as a copy of the displayed settings. It is then added, selected and made the current
        /// user. _bUpdating keeps the selection change from running
        /// _cbProfile_SelectedIndexChanged, which would rebuild the views.
        /// </summary>
        private void _btnAddProfile_Click(object sender, EventArgs e)
        {
            try
            {
                _bUpdating = true;

                TextInputForm newProfileDlg = new TextInputForm(Resources.Info_Title_UserProfile, Resources.Info_Description_AddNewUserProfile);
                if (DialogResult.OK == newProfileDlg.ShowDialog() && !String.IsNullOrEmpty(newProfileDlg.InfoText))
                {
                    X509User userNew = new X509User(newProfileDlg.InfoText, String.Empty, String.Empty, String.Empty);
                    // A thumbprint is copied only when the view holds exactly one node and that
                    // node is a CertNode with a certificate; otherwise it stays empty.
                    if (_treeTableSignature.Model.Sentinel.ChildCount == 1)
                    {
                        CertNode node = _treeTableSignature.Model.Sentinel.GetChild(0) as CertNode;
                        if (node != null && node.Certificate != null)
                        {
                            userNew.SignatureThumbprint = node.Certificate.Thumbprint;
                        }
                    }
                    if (_treeTableEncryption.Model.Sentinel.ChildCount == 1)
                    {
                        CertNode node = _treeTableEncryption.Model.Sentinel.GetChild(0) as CertNode;
                        if (node != null && node.Certificate != null)
                        {
                            userNew.CryptoThumbprint = node.Certificate.Thumbprint;
                        }
                    }
                    if (_treeTableCommunication.Model.Sentinel.ChildCount == 1)
                    {
                        CertNode node = _treeTableCommunication.Model.Sentinel.GetChild(0) as CertNode;
                        if (node != null && node.Certificate != null)
                        {
                            userNew.UserAuthenticationThumbprint = node.Certificate.Thumbprint;
                        }
                    }
                    userNew.IsCommEncryptionEnforced = _cbxCommEncryption.Checked;
                    userNew.IsProjectEncryptionEnforced = _cbxProjectEncryption.Checked;
                    userNew.IsProjectSignatureEnforced = _cbxProjectSignature.Checked;
                    userNew.IsBootAppEncryptionEnforced = _cbxBootAppEncryption.Checked;
                    userNew.IsBootAppSignatureEnforced = _cbxBootAppSignature.Checked;
                    // Names are not checked for duplicates, so two entries with the same name can
                    // exist in the combo.
                    _cbUserProfile.Items.Add(userNew);
                    _cbUserProfile.SelectedItem = userNew;
                    if (_cbUserProfile.SelectedItem is X509User)
                    {
                        SecurityManager.Singleton.CurrentUser = (X509User)_cbUserProfile.SelectedItem;
                    }
                }
            }
            finally
            {
                _bUpdating = false;
            }

            // These run outside the try block, so a cancelled dialog still saves the unchanged
            // list and refreshes the control states.
            Save();
            UpdateControlStates();
        }

        /// <summary>
        /// Removes the selected profile. If none are left, it adds a default profile named after
        /// the Windows account. It then selects the first entry, makes it the current user, saves,
        /// and rebuilds the combo box and views through Reload. Any exception is shown to the user
        /// through the message service, and the control states are refreshed afterwards in either
        /// case.
        /// </summary>
        private void _btnDeleteProfile_Click(object sender, EventArgs e)
        {
            try
            {
                _bUpdating = true;
                _cbUserProfile.Items.Remove(_cbUserProfile.SelectedItem);
                if (_cbUserProfile.Items.Count == 0) //Add default always
                {
                    X509User user = new X509User(Environment.UserName, String.Empty, String.Empty, String.Empty);
                    _cbUserProfile.Items.Add(user);
                    _cbUserProfile.SelectedItem = user;
                }
                // Whichever entry was removed, the first one becomes the selection. Example: [A,
                // B, C] with B deleted leaves [A, C] and selects A.
                _cbUserProfile.SelectedIndex = 0;
                SecurityManager.Singleton.CurrentUser = (X509User)_cbUserProfile.SelectedItem;
                Save();
                // Reload reads the profiles back through Options after Save wrote them, and it
                // sets and clears _bUpdating itself.
                Reload();
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "Error_CyberScreen_DeletingProfile");
            }
            finally
            {
                _bUpdating = false;
            }
            // Outside the try block, so it also runs after a failed delete.
            UpdateControlStates();
        }

        /// <summary>
        /// User changes are written to the current user only if it is an X509User, then saved.
        /// Changes made by code while _bUpdating is set are ignored. When there is no X509User the
        /// group box is disabled by UpdateControlStates.
        /// </summary>
        private void _cbxCommEncryption_CheckedChanged(object sender, EventArgs e)
        {
            if (_bUpdating) return;

            if (SecurityManager.Singleton.CurrentUser is X509User)
            {
                ((X509User)SecurityManager.Singleton.CurrentUser).IsCommEncryptionEnforced = _cbxCommEncryption.Checked;
                Save();
                UpdateControlStates();
            }
        }

        /// <summary>
        /// Same pattern as communication encryption, for project encryption.
        /// </summary>
        private void _cbxProjectEncryption_CheckedChanged(object sender, EventArgs e)
        {
            if (_bUpdating) return;

            if (SecurityManager.Singleton.CurrentUser is X509User)
            {
                ((X509User)SecurityManager.Singleton.CurrentUser).IsProjectEncryptionEnforced = _cbxProjectEncryption.Checked;
                Save();
                UpdateControlStates();
            }
        }

        /// <summary>
        /// Same pattern, for project signature.
        /// </summary>
        private void _cbxProjectSigning_CheckedChanged(object sender, EventArgs e)
        {
            if (_bUpdating) return;

            if (SecurityManager.Singleton.CurrentUser is X509User)
            {
                ((X509User)SecurityManager.Singleton.CurrentUser).IsProjectSignatureEnforced = _cbxProjectSignature.Checked;
                Save();
                UpdateControlStates();
            }
        }

        /// <summary>
        /// Unchecking boot-app encryption also clears the boot-app signature flag on the user and
        /// unticks its checkbox. UpdateControlStates then disables that checkbox until encryption
        /// is checked again.
        /// </summary>
        private void _cbxBootProjectEncryption_CheckedChanged(object sender, EventArgs e)
        {
            if (_bUpdating) return;

            if (SecurityManager.Singleton.CurrentUser is X509User)
            {
                ((X509User)SecurityManager.Singleton.CurrentUser).IsBootAppEncryptionEnforced = _cbxBootAppEncryption.Checked;
                if (!_cbxBootAppEncryption.Checked)
                {
                    ((X509User)SecurityManager.Singleton.CurrentUser).IsBootAppSignatureEnforced = false;
                    if(!_bUpdating) 
                    {
                        // With the flag raised, setting Checked makes
                        // _cbxBootProjectSignature_CheckedChanged return early, so the change is
                        // saved only once, by the Save below.
                        _bUpdating = true;
                        _cbxBootAppSignature.Checked = false;
                        _bUpdating = false;
                    }
                    else 
                    {
                        _cbxBootAppSignature.Checked = false;
                    }
                }
                Save();
                UpdateControlStates();
            }
        }

        /// <summary>
        /// Same pattern, for boot-app signature; its checkbox is enabled only while boot-app
        /// encryption is checked.
        /// </summary>
        private void _cbxBootProjectSignature_CheckedChanged(object sender, EventArgs e)
        {
            if (_bUpdating) return;

            if (SecurityManager.Singleton.CurrentUser is X509User)
            {
                ((X509User)SecurityManager.Singleton.CurrentUser).IsBootAppSignatureEnforced = _cbxBootAppSignature.Checked;
                Save();
                UpdateControlStates();
            }
        }

        /// <summary>
        /// A user selection in the combo makes that profile the current user and refills the three
        /// views from its thumbprints; unknown certificates give null collections. Nothing is saved
        /// here, so the choice reaches the stored profiles only with the next Save. Selections made
        /// by Reload, Add or Delete are skipped through _bUpdating.
        /// </summary>
        private void _cbProfile_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_bUpdating) return;

            // Defaults
            X509Certificate2Collection certsSignature = null;
            X509Certificate2Collection certsEncryption = null;
            X509Certificate2Collection certsCommunication = null;

            if (_cbUserProfile.SelectedItem is X509User)
            {
                // Current user changed
                SecurityManager.Singleton.CurrentUser = (X509User)_cbUserProfile.SelectedItem;

                // Selected item is current default user, get certificates
                if (!String.IsNullOrEmpty(((X509User)_cbUserProfile.SelectedItem).SignatureThumbprint))
                {
                    X509Certificate2 signCert = SecurityManager.Singleton.X509CertificateProvider.GetCertForThumbprint(X509UseCase.Signing, ((X509User)_cbUserProfile.SelectedItem).SignatureThumbprint);
                    if (signCert != null)
                    {
                        certsSignature = new X509Certificate2Collection(signCert);
                    }
                }

                if (!String.IsNullOrEmpty(((X509User)_cbUserProfile.SelectedItem).CryptoThumbprint))
                {
                    X509Certificate2 encCert = SecurityManager.Singleton.X509CertificateProvider.GetCertForThumbprint(X509UseCase.Decrypt, ((X509User)_cbUserProfile.SelectedItem).CryptoThumbprint);
                    if (encCert != null)
                    {
                        certsEncryption = new X509Certificate2Collection(encCert);
                    }
                }

                if (!String.IsNullOrEmpty(((X509User)_cbUserProfile.SelectedItem).UserAuthenticationThumbprint))
                {
                    X509Certificate2 commCert = SecurityManager.Singleton.X509CertificateProvider.GetCertForThumbprint(X509UseCase.UserAuthentication, ((X509User)_cbUserProfile.SelectedItem).UserAuthenticationThumbprint);
                    if (commCert != null)
                    {
                        certsCommunication = new X509Certificate2Collection(commCert);
                    }
                }

                UIHelper.UpdateCertView(_treeTableSignature, certsSignature, ((X509User)_cbUserProfile.SelectedItem).SignatureThumbprint, X509UseCase.Signing);
                UIHelper.UpdateCertView(_treeTableEncryption, certsEncryption, ((X509User)_cbUserProfile.SelectedItem).CryptoThumbprint, X509UseCase.Encrypt);
                UIHelper.UpdateCertView(_treeTableCommunication, certsCommunication, ((X509User)_cbUserProfile.SelectedItem).UserAuthenticationThumbprint, X509UseCase.UserAuthentication);

                // Called after the current user changes, so the checkboxes show the newly selected
                // profile's enforcement flags.
                UpdateControlStates();
            }
        }

        /// <summary>
        /// Acts only when exactly one certificate is shown, the same test that enables the button.
        /// It clears the signature thumbprint, saves, then empties the view. UpdateControlStates
        /// runs after the flag is cleared and reads the emptied view, so the delete button becomes
        /// disabled.
        /// </summary>
        private void _btnDeleteSignature_Click(object sender, EventArgs e)
        {
            _bUpdating = true;

            if (_treeTableSignature.Model.Sentinel.ChildCount == 1)
            {
                if (SecurityManager.Singleton.CurrentUser2 != null)
                {
                    SecurityManager.Singleton.CurrentUser2.SignatureThumbprint = String.Empty;
                }
                Save();
                UIHelper.UpdateCertView(_treeTableSignature, null, String.Empty, X509UseCase.Signing);
            }

            _bUpdating = false;
            UpdateControlStates();
        }

        /// <summary>
        /// Same as the signature delete, for CryptoThumbprint and the encryption view.
        /// </summary>
        private void _btnDeleteEncryption_Click(object sender, EventArgs e)
        {
            _bUpdating = true;

            if (_treeTableEncryption.Model.Sentinel.ChildCount == 1)
            {
                if (SecurityManager.Singleton.CurrentUser2 != null)
                {
                    SecurityManager.Singleton.CurrentUser2.CryptoThumbprint = String.Empty;
                }
                Save();
                UIHelper.UpdateCertView(_treeTableEncryption, null, String.Empty, X509UseCase.Encrypt);
            }

            _bUpdating = false;
            UpdateControlStates();
        }

        /// <summary>
        /// Same as the signature delete, but it clears UserAuthenticationThumbprint through
        /// CurrentUser.
        /// </summary>
        private void _btnDeleteCommunication_Click(object sender, EventArgs e)
        {
            _bUpdating = true;

            if (_treeTableCommunication.Model.Sentinel.ChildCount == 1)
            {
                if (SecurityManager.Singleton.CurrentUser != null)
                {
                    SecurityManager.Singleton.CurrentUser.UserAuthenticationThumbprint = String.Empty;
                }
                Save();
                UIHelper.UpdateCertView(_treeTableCommunication, null, String.Empty, X509UseCase.UserAuthentication);
            }

            _bUpdating = false;
            UpdateControlStates();
        }
        #endregion
    }
}
