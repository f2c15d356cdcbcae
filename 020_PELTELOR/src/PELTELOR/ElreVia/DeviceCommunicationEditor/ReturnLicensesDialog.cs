/*
 * Dialog that loads the licenses attached to a ticket from a license server, lists those whose
 * last activation was on the connected dongle, and returns the checked ones. Initialize must run
 * first: it fills the server list, then creates the server manager from the selected URL and the
 * runtime manager from the online device. The load button validates the ticket id, re-points the
 * server manager if the chosen server changed, and fills the list. The return button groups the
 * checked licenses by firm code, then for each firm code builds a context file on the runtime,
 * returns the licenses, activates the updated context and confirms it with the server, and finally
 * reloads the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using System.Text;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// Form for returning licenses to license server and reactivate them.
    /// It shows currently inserted dongle, it's serial number and all available licenses. Mark a license as checked and return it. After that it will be reactivated on RTS.
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_edt_device_plc_settings.htm")]
    public class ReturnLicensesDialog : Form
    {
        private DongleItem _dongle;
        private CmCommunicationManager _cmManager;
        private RTSCommunicationManager _rtsManager;
        /// <summary>
        /// Set only when the load button accepts a valid ticket id; the return step reuses this
        /// value, not the text box's current contents.
        /// </summary>
        private string _stTicketId;

        /// <summary>
        /// URL the server manager is currently set to; it is compared with the combo box on each
        /// load to detect a changed selection.
        /// </summary>
        private string _stLicenseServer;

        private IContainer components;
        private MaskedTextBox _ticketIdTextBox;
        private Button _btnLoadLicenses;
        private GroupBox _gbLicenses;
        private ErrorProvider _epTicketId;
        private StatusStrip _statusStrip;
        private ToolStripStatusLabel _dongleStatusLabel;
        private ListView _lvLicenses;
        private Label _lbActivationDate;
        private Label _lbActivationType;
        private Label _lbReturnAllowed;
        private Label _lbNumberActivations;
        private Label _lbName;
        private Label label11;
        private Label label10;
        private Label label9;
        private Label label5;
        private Label label4;
        private Label label3;
        private Label label2;
        private Button _btnClose;
        private Button _btnReturnLicenses;
        private Label _lbFirmCode;
        private TextBox _tbComment;
        private ComboBox _licenseServerComboBox;
        private Label label7;

        public ReturnLicensesDialog()
        {
            InitializeComponent();
        }

        #region Public methods

        /// <summary>
        /// Any null argument throws ArgumentNullException. CollectLicenseServers must run before
        /// CurrentLicenseServer is read, because it is what selects the first entry whose URL the
        /// server manager is created with.
        /// </summary>
        public void Initialize(DongleItem dongle, IList<ILicenseInfo> licensesOnDongle, IOnlineDevice5 onlineDevice)
        {
            if (dongle == null) { throw new ArgumentNullException("dongle"); }
            if (onlineDevice == null) { throw new ArgumentNullException("onlineDevice"); }
            if (licensesOnDongle == null) { throw new ArgumentNullException("licensesOnDongle"); }

            _dongle = dongle;
            _dongleStatusLabel.Text = _dongle.ToString();

            CollectLicenseServers(licensesOnDongle);
            _stLicenseServer = CurrentLicenseServer;
            _cmManager = new CmCommunicationManager(_stLicenseServer);
            _rtsManager = new RTSCommunicationManager(onlineDevice);
        }
        #endregion

        /// <summary>
        /// Returns the URL of the selected LicenseServer entry, or, when nothing from the list is
        /// selected, whatever text is in the combo box, so an address typed by the user is also
        /// used.
        /// </summary>
        private string CurrentLicenseServer
        {
            get
            {
                LicenseServer licenseServerItem = _licenseServerComboBox.SelectedItem as LicenseServer;
                if (licenseServerItem != null)
                {
                    return licenseServerItem.Url;
                }
                return _licenseServerComboBox.Text;
            }
        }

        /// <summary>
        /// Keeps one server per company: the first license of a company with a non-empty activation
        /// URL wins. For example, two licenses from one company with URLs u1 then u2 give a single
        /// entry with u1. Licenses without a URL add nothing, so an empty list leaves the combo box
        /// empty and unselected. Only a null list adds the default server.
        /// </summary>
        private void CollectLicenseServers(IList<ILicenseInfo> licenses)
        {
            Dictionary<string, string> licenseServers = new Dictionary<string, string>();

            if (licenses != null)
            {
                foreach (ILicenseInfo license in licenses)
                {
                    if (!licenseServers.ContainsKey(license.Company) && !String.IsNullOrEmpty(license.ActivationUrl))
                    {
                        licenseServers[license.Company] = license.ActivationUrl;
                    }
                }
            }
            else
            {
                licenseServers[Strings.CompanyString] = LicenseHelper.LicenseServerDefault;
            }

            foreach (KeyValuePair<string, string> item in licenseServers)
            {
                _licenseServerComboBox.Items.Add(new LicenseServer(item.Key, item.Value));
            }

            if (_licenseServerComboBox.Items.Count > 0)
            {
                // The combo box is sorted, so index 0 is the alphabetically first entry, not
                // necessarily the first company met above.
                _licenseServerComboBox.SelectedIndex = 0;
            }
        }

        #region Load licenses

        /// <summary>
        /// LoadLicenses button clicked. The license information is loaded from the license server.
        /// On success the found licenses are added to the list view.
        /// </summary>
        private void OnBnLoadLicensesClick(object sender, EventArgs e)
        {
            // An invalid id only shows the error icon; the list and the stored ticket id stay
            // unchanged.
            if (!StoreTicket.IsValidTicketId(_ticketIdTextBox.Text))
            {
                _epTicketId.SetIconAlignment(_ticketIdTextBox, ErrorIconAlignment.MiddleLeft);
                _epTicketId.SetError(_ticketIdTextBox, Strings.InvalidTicketId);
                return;
            }
            _epTicketId.Clear();
            _stTicketId = _ticketIdTextBox.Text;

            // The comparison ignores case, so the server manager is re-pointed only when the
            // chosen URL really differs.
            if (!_stLicenseServer.Equals(CurrentLicenseServer, StringComparison.InvariantCultureIgnoreCase))
            {
                _cmManager.SetUrls(CurrentLicenseServer);
                _stLicenseServer = CurrentLicenseServer;
            }

            LoadLicenses(true);
        }

        /// <summary>
        /// 1.) Load the ticket information for the inserted ticket id from the license server.
        /// 2.) Find out if there is a license for this dongle, that can be returned. Show it in the list view.
        /// </summary>
        private void LoadLicenses(bool bShowMessageIfEmpty)
        {
            // Guards against use before Initialize, which is what creates both managers.
            if (_cmManager == null || _rtsManager == null) { throw new Exception("Dialog has not been initalized, yet;"); }

            this._lvLicenses.Items.Clear();
            // Nothing is selected after clearing, so calling the selection handler empties all
            // detail fields.
            OnLvLicensesSelectedIndexChanged(this, EventArgs.Empty);

            Cursor.Current = Cursors.WaitCursor;
            ITicketInformation tickInfo = _cmManager.GetTicketInformation(_stTicketId);

            _lvLicenses.View = View.List;
            // A missing or temporarily blocked ticket leads to the "no ticket" message instead of
            // a list.
            if ((tickInfo != null) && (!tickInfo.TempBlocked))
            {
                foreach (ITicketLicense licInfo in tickInfo.TicketLicenses)
                {
                    // Only licenses that may be returned and cannot currently be activated are
                    // considered.
                    if (licInfo.ReturnAllowed && !licInfo.CanBeActivated)
                    {
                        try
                        {
                            // The last entry of Activations is the most recent activation. An
                            // empty list makes the index -1 and throws; that exception, like any
                            // other raised while checking one license, skips just that license.
                            ILicenseActivation lastActivation = licInfo.Activations[licInfo.Activations.Count - 1];
                            if (lastActivation != null && lastActivation.Kind == "Activation")
                            {
                                // Licenses last activated on a different dongle are not listed;
                                // matching ones keep the license object in Tag for the detail view
                                // and the return step.
                                if (lastActivation.CmBoxSerial != _dongle.SerialNumber)
                                {
                                    continue;
                                }
                                ListViewItem item = new ListViewItem(licInfo.Name);
                                item.Tag = licInfo;
                                _lvLicenses.Items.Add(item);
                            }
                        }
                        catch
                        { }
                    }
                }
                Cursor.Current = Cursors.Default;

                // Callers pass false after a return, so an empty list is not reported then.
                if (bShowMessageIfEmpty && _lvLicenses.Items.Count == 0)
                {
                    APEnvironment.MessageService.Information(Strings.NoLicensesFound, "ReturnLicensesNotFound", null);
                }
            }
            else
            {
                Cursor.Current = Cursors.Default;
                APEnvironment.MessageService.Information(Strings.NoTicketFound, "ReturnLicensesNotTicket", null);
            }
        }
        #endregion

        #region ListView events
        /// <summary>
        /// If one item in the listView is selected, the other controls will be filled, with the license data.
        /// Otherwise all controls will be cleared.
        /// </summary>
        private void OnLvLicensesSelectedIndexChanged(object sender, EventArgs e)
        {
            ListView.SelectedListViewItemCollection selectedItems = _lvLicenses.SelectedItems;
            // Details are shown only for exactly one selected item; any other count clears every
            // field.
            if (selectedItems.Count == 1)
            {
                ITicketLicense ticketLicense = selectedItems[0].Tag as ITicketLicense;
                if (ticketLicense != null)
                {
                    _lbName.Text = ticketLicense.Name;
                    _lbNumberActivations.Text = ticketLicense.ActivationCountCurrent.ToString();
                    _lbReturnAllowed.Text = ticketLicense.ReturnAllowed ? "Yes" : "No";
                    _lbActivationType.Text = ticketLicense.ActivationType;
                    // The fields taken from the last activation are cleared together if reading it
                    // fails, for example when the license has no activations.
                    try
                    {
                        ILicenseActivation lastActivation = ticketLicense.Activations[ticketLicense.Activations.Count - 1];
                        _lbActivationDate.Text = lastActivation.ActivationDate;
                        _lbFirmCode.Text = lastActivation.FirmCode.ToString();
                        _tbComment.Text = lastActivation.Comment;

                    }
                    catch
                    {
                        _lbActivationDate.Text = String.Empty;
                        _lbFirmCode.Text = String.Empty;
                        _tbComment.Text = String.Empty;
                    }
                }
            }
            else
            {
                _lbName.Text = String.Empty;
                _lbNumberActivations.Text = String.Empty;
                _lbReturnAllowed.Text = String.Empty;
                _lbActivationType.Text = String.Empty;
                _lbActivationDate.Text = String.Empty;
                _lbFirmCode.Text = String.Empty;
                _tbComment.Text = String.Empty;
            }
        }
        #endregion

        #region Return and Reactivate
        /// <summary>
        /// Return Licenses button clicked. After the license has been returned to the license server, the licenses on the RTS are reactivated.
        /// To reactivate them an context file is needed. A new contextfile will be created, with the existing licenses and the newly returned license.
        /// Will update the license list caused by the possible returned licenses.
        /// </summary>
        private void OnBtnReturnLicnesesClick(object sender, EventArgs e)
        {
            // Maps each firm code to the ticket license ids to return under it. For example, ids 5
            // and 7 with firm code 100 and id 9 with firm code 200 give {100: [5, 7], 200: [9]}.
            LDictionary<uint, LList<int>> licesensDictionary = new LDictionary<uint, LList<int>>();

            Cursor.Current = Cursors.WaitCursor;

            try
            {
                foreach (object obj in _lvLicenses.CheckedItems)
                {
                    ITicketLicense serverLic = ((ListViewItem)obj).Tag as ITicketLicense;
                    if (serverLic != null)
                    {
                        // the firmcode is determined from the last activation
                        try
                        {
                            // The firm code is parsed from its text form; if the last activation
                            // cannot be read or parsed, that license is left out of the return.
                            uint firmcode = uint.Parse(serverLic.Activations[serverLic.Activations.Count - 1].FirmCode.ToString());
                            LList<int> ticketLicenseIds = null;
                            if (licesensDictionary.TryGetValue(firmcode, out ticketLicenseIds))
                            {
                                ticketLicenseIds.Add(serverLic.TicketLicenseId);
                            }
                            else
                            {
                                ticketLicenseIds = new LList<int>();
                                ticketLicenseIds.Add(serverLic.TicketLicenseId);
                                licesensDictionary[firmcode] = ticketLicenseIds;
                            }
                        }
                        catch
                        {}
                    }
                }

                // The set of firm codes being returned is passed to every context file the runtime
                // creates.
                HashSet<uint> firmcodesToBeKept = new HashSet<uint> (licesensDictionary.Keys.AsEnumerable<uint>());
                bool bNeedUpdateWithExpiredContextFile;

                string contextFile = _rtsManager.CreateContextFile(_dongle, firmcodesToBeKept, out bNeedUpdateWithExpiredContextFile);
                // If no context file exists, nothing is returned and no message is shown.
                if (AuthFile.Exists(contextFile))
                {
                    string oldContextFile = AuthFile.ReadAllText(contextFile, Encoding.ASCII);
                    string newContextFile;
                    foreach (KeyValuePair<uint,LList<int>> kvp in licesensDictionary)
                    {
                        // For each firm code the current context goes to the server, and the new
                        // context it sends back is activated on the runtime. Only after that is a
                        // fresh context created and sent as confirmation, so the confirmation
                        // reflects the state after activation. The reread context is also what the
                        // next firm code's return uses.
                        _cmManager.ReturnLicense(_stTicketId, kvp.Key, kvp.Value, oldContextFile, out newContextFile);
                        _rtsManager.ActivateUpdatedContextFile(newContextFile, _dongle, out bNeedUpdateWithExpiredContextFile);
                        
                        // create a new context file to be confirmed by the license server
                        contextFile = _rtsManager.CreateContextFile(_dongle, firmcodesToBeKept, out bNeedUpdateWithExpiredContextFile);
                        if (AuthFile.Exists(contextFile))
                        {
                            oldContextFile = AuthFile.ReadAllText(contextFile, Encoding.ASCII);
                            _cmManager.Confirm(_stTicketId, kvp.Key, kvp.Value, oldContextFile);
                        }
                    }

                    // The list is reloaded afterwards without the empty-list message, since
                    // returned licenses may no longer qualify.
                    APEnvironment.MessageService.Information(Strings.LicenseSuccessfullyReturned, "ReturnLicenseSuccessful", null);

                    // refresh license list caused by possible already returned licenses
                    LoadLicenses(false);
                }
                Cursor.Current = Cursors.Default;
            }
            catch (Exception ex)
            {
                Cursor.Current = Cursors.Default;
                APEnvironment.MessageService.Error(ex.Message, "ReturnLicenseError", null);
            }
        }
        #endregion

        #region Checked items
        /// <summary>
        /// Enable reurn license button, only if at least one licene is checked.
        /// </summary>
        private void OnLvLicensesItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Enabled as soon as at least one license is checked, independent of which item is
            // selected.
            _btnReturnLicenses.Enabled = _lvLicenses.CheckedIndices.Count >= 1;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout from resources. The list view has checkboxes and single selection, the
        /// server combo box is sorted, and the close button is both the accept and cancel button,
        /// so Enter and Esc both close the dialog.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.Label label6;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReturnLicensesDialog));
            this._ticketIdTextBox = new System.Windows.Forms.MaskedTextBox();
            this._btnLoadLicenses = new System.Windows.Forms.Button();
            this._gbLicenses = new System.Windows.Forms.GroupBox();
            this._tbComment = new System.Windows.Forms.TextBox();
            this._lbFirmCode = new System.Windows.Forms.Label();
            this._lbActivationDate = new System.Windows.Forms.Label();
            this._lbActivationType = new System.Windows.Forms.Label();
            this._lbReturnAllowed = new System.Windows.Forms.Label();
            this._lbNumberActivations = new System.Windows.Forms.Label();
            this._lbName = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._lvLicenses = new System.Windows.Forms.ListView();
            this._epTicketId = new System.Windows.Forms.ErrorProvider(this.components);
            this._statusStrip = new System.Windows.Forms.StatusStrip();
            this._dongleStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this._btnReturnLicenses = new System.Windows.Forms.Button();
            this._btnClose = new System.Windows.Forms.Button();
            this._licenseServerComboBox = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            label6 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
            this._gbLicenses.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._epTicketId)).BeginInit();
            this._statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // label6
            // 
            resources.ApplyResources(label6, "label6");
            label6.FlatStyle = System.Windows.Forms.FlatStyle.System;
            label6.Name = "label6";
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            label1.Name = "label1";
            // 
            // _ticketIdTextBox
            // 
            resources.ApplyResources(this._ticketIdTextBox, "_ticketIdTextBox");
            this._ticketIdTextBox.Name = "_ticketIdTextBox";
            // 
            // _btnLoadLicenses
            // 
            resources.ApplyResources(this._btnLoadLicenses, "_btnLoadLicenses");
            this._btnLoadLicenses.Name = "_btnLoadLicenses";
            this._btnLoadLicenses.UseVisualStyleBackColor = true;
            this._btnLoadLicenses.Click += new System.EventHandler(this.OnBnLoadLicensesClick);
            // 
            // _gbLicenses
            // 
            this._gbLicenses.Controls.Add(this._tbComment);
            this._gbLicenses.Controls.Add(this._lbFirmCode);
            this._gbLicenses.Controls.Add(this._lbActivationDate);
            this._gbLicenses.Controls.Add(this._lbActivationType);
            this._gbLicenses.Controls.Add(this._lbReturnAllowed);
            this._gbLicenses.Controls.Add(this._lbNumberActivations);
            this._gbLicenses.Controls.Add(this._lbName);
            this._gbLicenses.Controls.Add(this.label11);
            this._gbLicenses.Controls.Add(this.label10);
            this._gbLicenses.Controls.Add(this.label9);
            this._gbLicenses.Controls.Add(this.label5);
            this._gbLicenses.Controls.Add(this.label4);
            this._gbLicenses.Controls.Add(this.label3);
            this._gbLicenses.Controls.Add(this.label2);
            this._gbLicenses.Controls.Add(this._lvLicenses);
            resources.ApplyResources(this._gbLicenses, "_gbLicenses");
            this._gbLicenses.Name = "_gbLicenses";
            this._gbLicenses.TabStop = false;
            // 
            // _tbComment
            // 
            resources.ApplyResources(this._tbComment, "_tbComment");
            this._tbComment.Name = "_tbComment";
            this._tbComment.ReadOnly = true;
            // 
            // _lbFirmCode
            // 
            resources.ApplyResources(this._lbFirmCode, "_lbFirmCode");
            this._lbFirmCode.Name = "_lbFirmCode";
            // 
            // _lbActivationDate
            // 
            resources.ApplyResources(this._lbActivationDate, "_lbActivationDate");
            this._lbActivationDate.Name = "_lbActivationDate";
            // 
            // _lbActivationType
            // 
            resources.ApplyResources(this._lbActivationType, "_lbActivationType");
            this._lbActivationType.Name = "_lbActivationType";
            // 
            // _lbReturnAllowed
            // 
            resources.ApplyResources(this._lbReturnAllowed, "_lbReturnAllowed");
            this._lbReturnAllowed.Name = "_lbReturnAllowed";
            // 
            // _lbNumberActivations
            // 
            resources.ApplyResources(this._lbNumberActivations, "_lbNumberActivations");
            this._lbNumberActivations.Name = "_lbNumberActivations";
            // 
            // _lbName
            // 
            resources.ApplyResources(this._lbName, "_lbName");
            this._lbName.Name = "_lbName";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _lvLicenses
            // 
            this._lvLicenses.CheckBoxes = true;
            this._lvLicenses.FullRowSelect = true;
            resources.ApplyResources(this._lvLicenses, "_lvLicenses");
            this._lvLicenses.MultiSelect = false;
            this._lvLicenses.Name = "_lvLicenses";
            this._lvLicenses.UseCompatibleStateImageBehavior = false;
            this._lvLicenses.View = System.Windows.Forms.View.Details;
            this._lvLicenses.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.OnLvLicensesItemChecked);
            this._lvLicenses.SelectedIndexChanged += new System.EventHandler(this.OnLvLicensesSelectedIndexChanged);
            // 
            // _epTicketId
            // 
            this._epTicketId.ContainerControl = this;
            // 
            // _statusStrip
            // 
            this._statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._dongleStatusLabel});
            resources.ApplyResources(this._statusStrip, "_statusStrip");
            this._statusStrip.Name = "_statusStrip";
            this._statusStrip.SizingGrip = false;
            // 
            // _dongleStatusLabel
            // 
            this._dongleStatusLabel.Name = "_dongleStatusLabel";
            resources.ApplyResources(this._dongleStatusLabel, "_dongleStatusLabel");
            // 
            // _btnReturnLicenses
            // 
            resources.ApplyResources(this._btnReturnLicenses, "_btnReturnLicenses");
            this._btnReturnLicenses.Name = "_btnReturnLicenses";
            this._btnReturnLicenses.UseVisualStyleBackColor = true;
            this._btnReturnLicenses.Click += new System.EventHandler(this.OnBtnReturnLicnesesClick);
            // 
            // _btnClose
            // 
            this._btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this._btnClose, "_btnClose");
            this._btnClose.Name = "_btnClose";
            this._btnClose.UseVisualStyleBackColor = true;
            // 
            // _licenseServerComboBox
            // 
            resources.ApplyResources(this._licenseServerComboBox, "_licenseServerComboBox");
            this._licenseServerComboBox.FormattingEnabled = true;
            this._licenseServerComboBox.Name = "_licenseServerComboBox";
            this._licenseServerComboBox.Sorted = true;
            // 
            // label7
            // 
            this.label7.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // ReturnLicensesDialog
            // 
            this.AcceptButton = this._btnClose;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btnClose;
            this.Controls.Add(this.label7);
            this.Controls.Add(this._licenseServerComboBox);
            this.Controls.Add(label1);
            this.Controls.Add(this._btnClose);
            this.Controls.Add(this._btnReturnLicenses);
            this.Controls.Add(this._statusStrip);
            this.Controls.Add(this._gbLicenses);
            this.Controls.Add(this._btnLoadLicenses);
            this.Controls.Add(label6);
            this.Controls.Add(this._ticketIdTextBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ReturnLicensesDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this._gbLicenses.ResumeLayout(false);
            this._gbLicenses.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._epTicketId)).EndInit();
            this._statusStrip.ResumeLayout(false);
            this._statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
