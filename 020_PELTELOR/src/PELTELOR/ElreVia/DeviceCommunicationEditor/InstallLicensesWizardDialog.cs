/*
 * Runs a license wizard for a dongle: from a first choice page the user activates licenses online
 * from a ticket, saves a request context file, or installs an update file. The caller constructs
 * the dialog, then calls Initialize with the license infos, runtime manager, dongle and
 * dongle-to-firm-code map before showing it; OnLoad fills the server and vendor combos from those
 * infos. CalculateVisibleWizardPages derives the page sequence from the checked radio button and
 * any repository selection, and UpdatePageSequence turns it into previous/next pages and button
 * states. The Next, Back and Finish overrides cancel the base navigation and select pages
 * themselves. On the activation path, Next on the ticket page queries the license server, fills
 * the license list and builds activation contexts; activation then runs either immediately
 * (repository selection) or after the select page, as a mixed or regular ticket.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia.ControlsContrib.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.LicenseManagement;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// Links the dialog to an online help topic, although UpdatePageSequence keeps the wizard's
    /// Help button disabled on every page.
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_edt_device_plc_settings.htm")]
    public class InstallLicensesWizardDialog : PELTELOR.ElreVia.ControlsContrib.Forms.WizardDialog
    {
        #region Members

        /////////////////////////////////////////////////////////////////////////////
        //  Members...
        /////////////////////////////////////////////////////////////////////////////

        private ILicenseInfo[] _licenseInfos;
        /// <summary>
        /// License server client, created anew on each Next from the activation page with the URL
        /// entered there; ActivateMixedTicket re-points it per context with SetUrls, and
        /// ActivateRegularTicket hands it on. It stays null until that first Next.
        /// </summary>
        private CmCommunicationManager _cm          = null;
        /// <summary>
        /// Runtime manager set by Initialize; it creates context files from a dongle and applies
        /// update files to one.
        /// </summary>
        private RTSCommunicationManager _rtsCm      = null;

        /// <summary>
        /// Dongle that the request, install and regular activation paths act on; its Handle also
        /// names the default request file.
        /// </summary>
        private DongleItem _dongle                  = null;
        /// <summary>
        /// Firm codes carried by each dongle. Mixed activation picks the first dongle whose set
        /// contains a context's firm code, and regular activation looks up the set of _dongle.
        /// </summary>
        private IDictionary<DongleItem, HashSet<uint>> _donglesToFirmCodes;
        /// <summary>
        /// Receives the device availability flag reported through the out parameter of each _rtsCm
        /// call.
        /// </summary>
        private bool _bDeviceAvailable              = false;

        /// <summary>
        /// Neighbours of the current page in the visible sequence, recomputed by
        /// UpdatePageSequence. A null previous page disables Back; a null next page disables Next
        /// and enables Finish.
        /// </summary>
        private WizardPage _previousPage            = null;
        private WizardPage _nextPage                = null;

        /// <summary>
        /// Selection returned by the license repository service. While it is non-null, the select
        /// page is left out of the sequence and activation runs on Next from the activation page,
        /// using the ids it carries.
        /// </summary>
        private ILicenseRepositoryResult _repositoryResult = null;
        /// <summary>
        /// Contexts built from the ticket's activatable licenses. A reused context object is
        /// appended again for each licensing system that finds it, so the list is passed through
        /// Distinct afterwards.
        /// </summary>
        private LList<LicenseActivationContext> _allLicenseActivationContexts = null;
        /// <summary>
        /// Set when any activatable license carries an extended ticket identification; on the
        /// select page this routes activation to ActivateMixedTicket instead of
        /// ActivateRegularTicket.
        /// </summary>
        private bool _bMixedTicket                  = false;
        /// <summary>
        /// When several activatable licenses share a name, the last one read wins, so each list row
        /// maps to a single id.
        /// </summary>
        private LDictionary<string, int> _licenseToId = null; //< Dictionary to associate a licens name to its id.
        /// <summary>
        /// True when the list holds at least one real license row. The placeholder row can still be
        /// checked, but SetEnableNext then keeps Next disabled.
        /// </summary>
        private bool _bOpenLicensesAvailable        = false;

        /// <summary>
        /// Container of designer components, disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private WizardPage _activationPage;
        private WizardPage _activationFinishPage;
        /// <summary>
        /// Accepts either a LicenseServer item or a typed URL. Because it is Sorted, index 0 after
        /// loading is the alphabetically first entry, not the first one added.
        /// </summary>
        private System.Windows.Forms.ComboBox _licenseServerComboBox;
        /// <summary>
        /// Ticket id entered by the user, or filled in from the repository selection; it is checked
        /// with StoreTicket.IsValidTicketId on Next.
        /// </summary>
        private System.Windows.Forms.MaskedTextBox _ticketIdTextBox;
        private WizardPage _whatToDoPage;
        private WizardPage _requestPage;
        private WizardPage _installationPage;
        private System.Windows.Forms.RadioButton _installLicenseRadioButton;
        private System.Windows.Forms.RadioButton _requestLicenseRadioButton;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.RadioButton _activateLicenseRadioButton;
        /// <summary>
        /// Destination path of the request file; OnLoad pre-fills it and Finish copies the
        /// generated context file there.
        /// </summary>
        private System.Windows.Forms.TextBox _contextFileTextBox;
        /// <summary>
        /// Accepts either a SoftwareVendor item or a firm code typed as an unsigned number; it is
        /// also Sorted.
        /// </summary>
        private System.Windows.Forms.ComboBox _vendorComboBox;
        /// <summary>
        /// Path of the update file that Finish on the installation page applies to _dongle.
        /// </summary>
        private System.Windows.Forms.TextBox _installLicenseTextBox;
        private System.Windows.Forms.Button _contextFileButton;
        private System.Windows.Forms.SaveFileDialog _saveRequestFileDialog;
        private System.Windows.Forms.Button _installLicenseButton;
        private System.Windows.Forms.OpenFileDialog _installLicenseFileDialog;
        private System.Windows.Forms.Button _btnSelectFromRep;
        /// <summary>
        /// Shows how many license ids the repository selection contains.
        /// </summary>
        private System.Windows.Forms.Label _lbSelectedLicenses;
        private WizardPage _selectLicensePage;
        private System.Windows.Forms.Label label5;
        /// <summary>
        /// Checkbox list with one row per license name, showing its available, not-activatable and
        /// total counts.
        /// </summary>
        private System.Windows.Forms.ListView _lvLicenses;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        #endregion Members

        #region Construction

        /////////////////////////////////////////////////////////////////////////////
        //  Construction...
        /////////////////////////////////////////////////////////////////////////////

        public InstallLicensesWizardDialog()
        {
            // Builds all six pages; the designer's page order is not the navigation order, which
            // CalculateVisibleWizardPages supplies.
            InitializeComponent();
        }

        /// <summary>
        /// Must be called before the dialog is shown, since OnLoad reads _dongle and _licenseInfos.
        /// The infos are copied into an array; passing null leaves _licenseInfos null, so OnLoad
        /// offers only the default server and an empty vendor list.
        /// </summary>
        public void Initialize(IEnumerable<ILicenseInfo> licenseInfos, RTSCommunicationManager rtsCm, DongleItem dongle, bool bDeviceAvailable, IDictionary<DongleItem, HashSet<uint>> donglesToFirmCodes)
        {
            // Debug.Assert is compiled out of release builds, so a null argument passes through
            // here and fails only where it is first dereferenced.
            System.Diagnostics.Debug.Assert(rtsCm != null);
            System.Diagnostics.Debug.Assert(dongle != null);
            System.Diagnostics.Debug.Assert(donglesToFirmCodes != null);

            if (licenseInfos != null)
            {
                _licenseInfos = new List<ILicenseInfo>(licenseInfos).ToArray();
            }
            _rtsCm          = rtsCm;
            _dongle         = dongle;
            _donglesToFirmCodes = donglesToFirmCodes;
            _bDeviceAvailable = true;
        }

        #endregion Construction

        #region Overrides

        /////////////////////////////////////////////////////////////////////////////
        //  Overrides...
        /////////////////////////////////////////////////////////////////////////////

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The initial call selects the first visible page, the choice page, overriding the
            // designer's SelectedIndex of 2, and sets the button states for it.
            UpdatePageSequence(true);
            // Runs the page-enter logic explicitly for the page just selected, which puts focus in
            // the ticket box when the activate option (checked by default) is active.
            OnWizardPageEnter(wizardControl.WizardPages[wizardControl.SelectedIndex], wizardControl);
            Activate();

            // One server entry per company, taking the first non-empty ActivationUrl. Example:
            // infos (A, ""), (A, "u1"), (A, "u2") give A→u1; a company with no URL at all gets no
            // entry.
            Dictionary<string, string> dictCompanyToUrl = new Dictionary<string, string>();
            if (_licenseInfos != null)
            {
                foreach (ILicenseInfo licenseInfo in _licenseInfos)
                {
                    if ( ! dictCompanyToUrl.ContainsKey (licenseInfo.Company))
                    {
                        if ( ! string.IsNullOrEmpty (licenseInfo.ActivationUrl))
                        {
                            dictCompanyToUrl[licenseInfo.Company] = licenseInfo.ActivationUrl;
                        }
                    }
                }
            }
            else 
            {
                // Without any license infos, a single entry pairs the default company string with
                // the default license server.
                dictCompanyToUrl[Strings.CompanyString] = LicenseHelper.LicenseServerDefault;
            }

            foreach (var entry in dictCompanyToUrl)
            {
                _licenseServerComboBox.Items.Add (new LicenseServer(entry.Key, entry.Value));
            }

            // With a sorted combo, this preselects the alphabetically first server.
            if (_licenseServerComboBox.Items.Count > 0)
            {
                _licenseServerComboBox.SelectedIndex = 0;
            }

            // One vendor per company, taken from the first info of that company, whether or not
            // its mail is empty.
            Dictionary<string, KeyValuePair<uint, string>> dictCompanyToFirmCodeAndMail = new Dictionary<string,KeyValuePair<uint,string>>();
            if (_licenseInfos != null)
            {
                foreach (ILicenseInfo licenseInfo in _licenseInfos)
                {
                    if ( ! dictCompanyToFirmCodeAndMail.ContainsKey(licenseInfo.Company))
                    {
                        dictCompanyToFirmCodeAndMail[licenseInfo.Company] = new KeyValuePair<uint, string>(licenseInfo.FirmCode, licenseInfo.ActivationMail);
                    }
                }
            }

            foreach (var entry in dictCompanyToFirmCodeAndMail)
            {
                _vendorComboBox.Items.Add (new SoftwareVendor(entry.Key, entry.Value.Key, entry.Value.Value));
            }

            if (_vendorComboBox.Items.Count > 0)
            {
                _vendorComboBox.SelectedIndex = 0;
            }

            // Defaults the request file to the desktop, named after the dongle handle, e.g. handle
            // 42 gives Dongle_42.WibuCmRaC.
            _contextFileTextBox.Text = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "Dongle_" + _dongle.Handle.ToString() + ".WibuCmRaC");
        }


        /// <summary>
        /// Navigation is done here rather than by the base class. Every early return leaves the
        /// wizard on the current page; otherwise the method ends by selecting _nextPage.
        /// </summary>
        protected override void OnNextClick(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;

            string stTicketId = string.Empty;
            string stMsg = string.Empty;

            WizardPage currentPage = GetSelectedPage();
            if (currentPage == _activationPage)
            {
                // Each attempt on the ticket page starts from scratch: mixed flag, contexts and id
                // map are rebuilt.
                _bMixedTicket = false;
                _allLicenseActivationContexts = new LList<LicenseActivationContext>();

                stTicketId = _ticketIdTextBox.Text;
                if ( ! StoreTicket.IsValidTicketId (stTicketId))
                {
                    DisplayMessage.Error (Strings.InvalidTicketId);
                    _ticketIdTextBox.Focus();
                    return;
                }

                // A selected server item supplies its URL; otherwise the combo's typed text is
                // used. The value is trimmed and must be non-empty.
                var selectedLicenseServerUrl = _licenseServerComboBox.SelectedItem as LicenseServer;
                string strLicenseServerUrl;
                if (selectedLicenseServerUrl != null)
                {
                    strLicenseServerUrl = selectedLicenseServerUrl.Url;
                }
                else
                {
                    strLicenseServerUrl = _licenseServerComboBox.Text;
                }
                strLicenseServerUrl = strLicenseServerUrl != null ? strLicenseServerUrl.Trim() : null;

                if (string.IsNullOrEmpty (strLicenseServerUrl))
                {
                    DisplayMessage.Error (Strings.LicenseServerRequired);
                    _licenseServerComboBox.Focus();
                    return;
                }

                // Constructing a Uri only validates the text: a relative or malformed address
                // throws UriFormatException, and its message is shown.
                try
                {
                    new Uri (strLicenseServerUrl);
                }
                catch (Exception e2)
                {
                    DisplayMessage.Error (e2.Message);
                    _licenseServerComboBox.Focus();
                    return;
                }

                // Creates a new client for this server on every Next, so a changed URL takes
                // effect.
                _cm = new CmCommunicationManager (strLicenseServerUrl);
                _licenseToId = new LDictionary<string, int>();
                try
                {
                    // Clears the list so repeated Next clicks don't accumulate rows from earlier
                    // tickets.
                    _lvLicenses.Items.Clear();

                    Cursor = Cursors.WaitCursor;

                    Dictionary<string, int> dictMaxLicenses = new Dictionary<string, int>();
                    Dictionary<string, int> dictSelectedLicenses = new Dictionary<string, int>();

                    // When no information comes back, or the ticket is temporarily blocked, the
                    // list stays empty and no contexts are built.
                    ITicketInformation ticketInformation = _cm.GetTicketInformation (stTicketId);

                    string stLicenseName;
                    string stLicenseIds = "";
                    if(ticketInformation != null && ticketInformation.TempBlocked == false)
                    {
                        // fill list box
                        foreach (ITicketLicense license in ticketInformation.TicketLicenses)
                        {
                            // Counts every occurrence of a license name, activatable or not, to
                            // form the total column.
                            stLicenseName = license.Name;
                            if(dictMaxLicenses.ContainsKey(stLicenseName))
                            {
                                int iVal = (int)dictMaxLicenses[stLicenseName];
                                iVal++;
                                dictMaxLicenses[stLicenseName] = iVal;
                            }
                            else
                            {
                                dictMaxLicenses.Add(stLicenseName, 1);
                            }

                            // A license's own URL overrides the server chosen in the combo for the
                            // context built from it.
                            string strLicenseServerUrl2 = strLicenseServerUrl;
                            if (license.Url != null)
                            {
                                strLicenseServerUrl2 = license.Url;
                            }

                            // Only activatable licenses produce contexts and id mappings; the
                            // others are counted as not activatable.
                            if (license.CanBeActivated)
                            {
                                if (license.TicketIdentificationExt == null)
                                {
                                    stLicenseIds = stLicenseIds + license.TicketLicenseId + ";";
                                }

                                _licenseToId[stLicenseName] = license.TicketLicenseId;

                                foreach (ILicensingSystem licensingSystem in license.LicensingSystems)
                                {
                                    // Reuses a context already built for the same firm code and
                                    // ticket id, so that licenses sharing both are activated
                                    // together.
                                    LicenseActivationContext licenseActivationContext = _allLicenseActivationContexts.FirstOrDefault(p => p.FirmCode == licensingSystem.FirmCode && p.TicketId == stTicketId);
                                    if(licenseActivationContext == null)
                                    {
                                        // With exactly one activation scheme its CmActId is
                                        // stored; with none or several, an empty activation id is
                                        // stored.
                                        if(licensingSystem.ActivationSchemes.Count == 1)
                                        {
                                            if(license.TicketIdentificationExt != null)
                                            {
                                                licenseActivationContext = new LicenseActivationContext(strLicenseServerUrl2, license.TicketIdentificationExt, licensingSystem.FirmCode, licensingSystem.ActivationSchemes[0].CmActId);
                                            }
                                            else
                                            {
                                                licenseActivationContext = new LicenseActivationContext(strLicenseServerUrl2, stTicketId, licensingSystem.FirmCode, licensingSystem.ActivationSchemes[0].CmActId);
                                            }
                                        }
                                        else
                                        {
                                            if(license.TicketIdentificationExt != null)
                                            {
                                                licenseActivationContext = new LicenseActivationContext(strLicenseServerUrl2, license.TicketIdentificationExt, licensingSystem.FirmCode, string.Empty);
                                            }
                                            else
                                            {
                                                licenseActivationContext = new LicenseActivationContext(strLicenseServerUrl2, stTicketId, licensingSystem.FirmCode, string.Empty);
                                            }
                                        }
                                    }

                                    if(license.TicketIdentificationExt != null)
                                    {
                                        // The extended identification is split at '|': part 0
                                        // becomes the context's ticket id and part 1, if present,
                                        // is parsed as a license id. Example: "T1|17" gives
                                        // TicketId "T1" and id 17. A non-numeric part 1 throws
                                        // FormatException, which the outer catch reports.
                                        string[] ticketIdExtTicketAndLicenseId = license.TicketIdentificationExt.Split(new char[]{'|'});
                                        if(System.Linq.Enumerable.Count(ticketIdExtTicketAndLicenseId) > 1)
                                        {
                                            int licenseId = Int32.Parse(ticketIdExtTicketAndLicenseId[1]);
                                            if(licenseActivationContext.LicenseIds == null)
                                            {
                                                licenseActivationContext.LicenseIds = new List<int>() { licenseId };
                                            }
                                            else if(! licenseActivationContext.LicenseIds.Contains(licenseId))
                                            {
                                                licenseActivationContext.LicenseIds.Add(licenseId);
                                            }
                                        }

                                        licenseActivationContext.TicketId = ticketIdExtTicketAndLicenseId[0];
                                        // A single license with an extended identification marks
                                        // the whole ticket as mixed.
                                        _bMixedTicket = true;
                                    }
                                    else
                                    {
                                        // Regular licenses add their ticket license id once per
                                        // context; the Contains check skips duplicates.
                                        if(licenseActivationContext.LicenseIds == null)
                                        {
                                            licenseActivationContext.LicenseIds = new List<int>() { license.TicketLicenseId };
                                        }
                                        else if(! licenseActivationContext.LicenseIds.Contains(license.TicketLicenseId))
                                        {
                                            licenseActivationContext.LicenseIds.Add(license.TicketLicenseId);
                                        }
                                    }

                                    if(licenseActivationContext != null)
                                    {
                                        _allLicenseActivationContexts.Add(licenseActivationContext);
                                    }
                                }
                            }
                            else
                            {
                                if(dictSelectedLicenses.ContainsKey(stLicenseName))
                                {
                                    int iVal = (int)dictSelectedLicenses[stLicenseName];
                                    iVal++;
                                    dictSelectedLicenses[stLicenseName] = iVal;
                                }
                                else
                                {
                                    dictSelectedLicenses.Add(stLicenseName, 1);
                                }
                            }
                        }

                        // Available = total minus not-activatable. Example: 3 occurrences with 1
                        // not activatable gives the row "2, 1, 3". A name whose occurrences are
                        // all not activatable yields 0 and gets no row.
                        foreach (System.Collections.Generic.KeyValuePair<string, int> kv in dictMaxLicenses)
                        {
                            ListViewItem lvItem = new ListViewItem(kv.Key);

                            int selectedLs = 0;
                            int availLs = 0;

                            if(dictSelectedLicenses.ContainsKey(kv.Key))
                            {
                                selectedLs = (int)dictSelectedLicenses[kv.Key];
                            }

                            availLs = (int)kv.Value - selectedLs;

                            if(availLs != 0)
                            {
                                _lvLicenses.Items.Add(lvItem);

                                lvItem.SubItems.Add(availLs.ToString());

                                lvItem.SubItems.Add(selectedLs.ToString());
                                lvItem.SubItems.Add(kv.Value.ToString());
                            }
                        }

                        // With no rows, a placeholder text row is shown and the flag keeps Next
                        // disabled even if that row is checked.
                        if (_lvLicenses.Items.Count == 0)
                        {
                            _lvLicenses.Items.Add(new ListViewItem(Strings.Lic_NoOpenLicenseFound));
                            _bOpenLicensesAvailable = false;
                        }
                        else
                        {
                            _bOpenLicensesAvailable = true;
                        }

                        _allLicenseActivationContexts = _allLicenseActivationContexts.Distinct().ToLList();
                    }
                }
                catch (Exception e2)
                {
                    Cursor = Cursors.Default;
                    DisplayMessage.Error(e2.Message);
                    return;         
                }
                Cursor = Cursors.Default;

                // With a repository selection the select page is skipped. A mixed ticket removes
                // the repository's unselected ids from the contexts; a regular one activates the
                // selected ids with the repository's firm codes rather than the dongle map.
                if (_repositoryResult != null)
                {
                    try
                    {
                        if (_repositoryResult.MixedTicket == true)
                        {
                            ActivateMixedTicket(_allLicenseActivationContexts.Distinct(), _repositoryResult.UnselectedLicenseIds);
                        }
                        else
                        {
                            ActivateRegularTicket(_dongle, _repositoryResult.TicketId, _repositoryResult.SelectedLicenseIds, new HashSet<uint>(_repositoryResult.FirmCodes));
                        }
                    }
                    catch (Exception e2)
                    {
                        stMsg = e2.Message;
                    }
                }

                // Activation errors are collected in stMsg and shown here, so the wizard does not
                // advance past a failed activation.
                if (!string.IsNullOrEmpty(stMsg))
                {
                    DisplayMessage.Error(stMsg);
                    return;
                }

            }
            else if (currentPage == _selectLicensePage)
            {
                Cursor = Cursors.WaitCursor;
                // At least one row must be checked before anything is activated.
                if (_lvLicenses.CheckedItems.Count > 0)
                {
                    //if we have a mixed Ticket, we need to de-activate the not selected licenses in the ListView!
                    if (_bMixedTicket)
                    {
                        // In a mixed ticket, activation works by removal: unchecked rows with a
                        // known id are taken out of every context. Rows without an id, such as the
                        // placeholder, are ignored.
                        List<int> uncheckedLicenseIds = new List<int>();
                        foreach (ListViewItem lvi in _lvLicenses.Items)
                        {
                            int licenseId;
                            if ((lvi.Checked == false) && _licenseToId.TryGetValue(lvi.Text, out licenseId))
                            {
                                uncheckedLicenseIds.Add (licenseId);
                            }
                        }

                        try
                        {
                            ActivateMixedTicket (_allLicenseActivationContexts.Distinct(), uncheckedLicenseIds);
                        }
                        catch (Exception e2)
                        {
                            stMsg = e2.Message;
                        }
                    }
                    else
                    {
                        // In a regular ticket, only checked rows with a known id are passed on to
                        // activation.
                        LList<int> checkedLicenseIds = new LList<int>();
                        foreach (ListViewItem lvi in _lvLicenses.CheckedItems)
                        {
                            int licenseId;
                            if (_licenseToId.TryGetValue(lvi.Text, out licenseId))
                            {
                                checkedLicenseIds.Add (licenseId);
                            }
                        }

                        HashSet<uint> firmCodes;
                        // Regular activation runs only when the map holds a firm code set for
                        // _dongle.
                        if (_donglesToFirmCodes.TryGetValue (_dongle, out firmCodes))
                        {
                            try
                            {
                                ActivateRegularTicket(_dongle, _ticketIdTextBox.Text, checkedLicenseIds, firmCodes);
                            }
                            catch (Exception e2)
                            {
                                stMsg = e2.Message;
                            }
                        }
                    }
                }
                else
                {
                    DisplayMessage.Error("Please select at least one license.");
                    _lvLicenses.Focus();
                    return;
                }

                if (!string.IsNullOrEmpty(stMsg))
                {
                    DisplayMessage.Error (stMsg);
                    return;
                }
            }

            // Recomputes the sequence from the current page before moving, so the radio choice
            // made on the first page decides where Next leads.
            UpdatePageSequence(false);
            SelectPage (_nextPage);

            e.Cancel = true;
            // After leaving the ticket page, SetEnableNext overrides the Next state set by
            // UpdatePageSequence, so Next stays disabled until a real license is checked.
            if (currentPage == _activationPage)
            {
                SetEnableNext();
            }
        }

        /// <summary>
        /// For each context: removes the unchecked ids, finds a dongle carrying its firm code,
        /// creates a context file from that dongle, asks the context's server for update files and
        /// applies each of them to the same dongle. The LicenseIds of the passed contexts are
        /// changed in place. Exceptions propagate to the caller after the temporary files are
        /// cleaned up.
        /// </summary>
        private void ActivateMixedTicket (IEnumerable<LicenseActivationContext> activationContexts, IEnumerable<int> uncheckedLicenseIds)
        {
            string checkedLicensesContextFilePath = null;
            IList<string> updateContextFilePaths = null;

            try
            {
                Cursor = Cursors.WaitCursor;

                // Scan for mixed license scenario and handle it!
                // activate licenses per Dongle per license server
                foreach (LicenseActivationContext licenseActivationContext in activationContexts)
                {
                        // A deferred query: it is re-evaluated on each Contains call below,
                        // against the list as it stands at that moment.
                        IEnumerable<int> intersection = licenseActivationContext.LicenseIds.Where (p => uncheckedLicenseIds.Any (x => x == p));

                        // Walks backwards so RemoveAt never shifts indices not yet visited.
                        // Example: ids [5,7,9] with unchecked [7] removes index 1, leaving [5,9].
                        int idx = licenseActivationContext.LicenseIds.Count;
                        while (--idx >= 0)
                        {
                            if (intersection.Contains (licenseActivationContext.LicenseIds[idx]))
                            {
                                licenseActivationContext.LicenseIds.RemoveAt (idx);
                            }
                        }
                        // A context whose ids were all unchecked is skipped entirely.
                        if (licenseActivationContext.LicenseIds != null && licenseActivationContext.LicenseIds.Count > 0)
                        {
                            DongleItem fittingDongle = null;
                            // The first dongle in dictionary enumeration order that carries the
                            // firm code is used; if none carries it, the context is skipped
                            // without an error.
                            foreach (var kv in _donglesToFirmCodes)
                            {
                                if (kv.Value.Contains(licenseActivationContext.FirmCode))
                                {
                                    fittingDongle = kv.Key;
                                    break;
                                }
                            }

                            if (fittingDongle != null)
                            {
                                HashSet<uint> firmCodes = new HashSet<uint>();
                                firmCodes.Add (licenseActivationContext.FirmCode);
                                // The request context covers just this context's firm code.
                                checkedLicensesContextFilePath = _rtsCm.CreateContextFile (fittingDongle, firmCodes, out _bDeviceAvailable);
                                if (! string.IsNullOrEmpty (checkedLicensesContextFilePath))
                                {
                                    // Reads the context file as ASCII and sends that text to the
                                    // server.
                                    string checkedLicensesContext = AuthFile.ReadAllText (checkedLicensesContextFilePath, Encoding.ASCII);
                                    // Points the client at this context's server before the
                                    // request, because contexts can come from different license
                                    // servers.
                                    _cm.SetUrls (licenseActivationContext.Url);
                                    _cm.CreateContextUpdateFile(licenseActivationContext.TicketId, firmCodes, licenseActivationContext.LicenseIds, checkedLicensesContext, out updateContextFilePaths);
                                    
                                    if (updateContextFilePaths != null)
                                    {
                                        foreach (string reactContextFile in updateContextFilePaths)
                                        {
                                            // Each update file returned is applied to the same
                                            // dongle the request context came from.
                                            _rtsCm.ActivateUpdatedContextFile(reactContextFile, fittingDongle, out _bDeviceAvailable);
                                        }
                                    }
                                }
                            }
                        }
                }
            }
            finally
            {
                // Deletes the request and update files whose paths the variables hold once the
                // loop ends, i.e. those of the last context that produced them. Deletion errors
                // are swallowed so they cannot replace an activation exception.
                try
                {
                    if (updateContextFilePaths != null)
                    {
                        foreach (string updateContextFile in updateContextFilePaths)
                        {
                            if (AuthFile.Exists (updateContextFile))
                            {
                                AuthFile.Delete(updateContextFile);
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty (checkedLicensesContextFilePath) && AuthFile.Exists (checkedLicensesContextFilePath))
                    {
                        AuthFile.Delete(checkedLicensesContextFilePath);
                    }
                }
                catch
                {
                }
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Sets the wait cursor while the shared performer activates the given license ids of the
        /// ticket on the dongle for the given firm codes, using both managers. Its exceptions reach
        /// OnNextClick, which shows them.
        /// </summary>
        private void ActivateRegularTicket(DongleItem dongle, string stTicketId, IEnumerable<int> licenseIds, HashSet<uint> firmCodes)
        {
            Cursor = Cursors.WaitCursor;
            AutomaticRuntimeLicenseActivationPerformer.ActiveRegularTicket (dongle, stTicketId, licenseIds, firmCodes, _rtsCm, _cm);
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Looks the page up in the full designer collection, which holds all six pages whatever
        /// the current sequence is.
        /// </summary>
        private void SelectPage(WizardPage wizardPage)
        {
            wizardControl.SelectedIndex = wizardControl.WizardPages.IndexOf (wizardPage);
        }

        private WizardPage GetSelectedPage()
        {
            return wizardControl.WizardPages[wizardControl.SelectedIndex];
        }

        /// <summary>
        /// Setting DialogResult to None keeps the dialog open after an error; reaching the end
        /// closes it with OK. The activation finish page needs no work, so Finish there only closes
        /// the dialog.
        /// </summary>
        protected override void OnFinishClick(object sender, EventArgs e)
        {
            WizardPage currentPage = GetSelectedPage();
            if (currentPage == _requestPage)
            {
                // The firm code comes from the selected vendor or from typed text parsed as an
                // unsigned number. Example: "123" gives 123, while "-1" or a vendor name typed by
                // hand fails and shows an error.
                var selectedSoftwareVendor = _vendorComboBox.SelectedItem as SoftwareVendor;
                uint? manualFirmCode = null;
                if (selectedSoftwareVendor != null)
                {
                    manualFirmCode = selectedSoftwareVendor.FirmCode;
                }
                else 
                {
                    uint tmp;
                    if (uint.TryParse (_vendorComboBox.Text, out tmp))
                    {
                        manualFirmCode = tmp;
                    }
                }

                if (manualFirmCode == null)
                {
                    DisplayMessage.Error (Strings.FirmCodeRequired);
                    _vendorComboBox.Focus();
                    DialogResult = DialogResult.None;
                    return;
                }

                string contextFilePath = string.Empty;
                try
                {
                    Cursor = Cursors.WaitCursor;

                    HashSet<uint> firmCodes = new HashSet<uint>();
                    firmCodes.Add (manualFirmCode.Value);

                    // The temporary context file is created before the destination path is
                    // checked, so an empty path still creates it; the finally block deletes it in
                    // every case.
                    contextFilePath = _rtsCm.CreateContextFile(_dongle, firmCodes, out _bDeviceAvailable);

                    if (_contextFileTextBox.Text.Trim().Length == 0)
                    {
                        DisplayMessage.Error (Strings.FilePathRequired);
                        _contextFileTextBox.Focus();
                        DialogResult = DialogResult.None;
                        return;
                    }

                    // Overwrites any existing file at the destination.
                    AuthFile.Copy (contextFilePath, _contextFileTextBox.Text, true);
                }
                catch (Exception e2)
                {
                    DisplayMessage.Error (e2.Message);
                    DialogResult = DialogResult.None;
                    return;
                }
                finally
                {
                    // Any failure of this delete is ignored, including the case where no file was
                    // created because CreateContextFile threw.
                    try
                    {
                        AuthFile.Delete (contextFilePath);
                    }
                    catch
                    {
                    }
                    Cursor = Cursors.Default;
                }
            }
            else if (currentPage == _installationPage)
            {
                // An empty or whitespace path is rejected before the dongle is touched.
                if (_installLicenseTextBox.Text.Trim().Length == 0)
                {
                    DisplayMessage.Error (Strings.FilePathRequired);
                    _installLicenseTextBox.Focus();
                    DialogResult = DialogResult.None;
                    return;
                }

                try
                {
                    Cursor = Cursors.WaitCursor;

                    try
                    {
                        // ActivationFailedException gets a dongle-specific message and focus on
                        // the path box; any other exception falls through to the outer catch,
                        // which shows its raw message.
                        _rtsCm.ActivateUpdatedContextFile(_installLicenseTextBox.Text, _dongle, out _bDeviceAvailable);
                        DisplayMessage.Information (string.Format (Strings.LicenseSuccessfullyInstalled, _dongle.InfoText));
                    }
                    catch (ActivationFailedException )
                    {
                        DisplayMessage.Error (string.Format (Strings.LicenseNotInstalled, _dongle.InfoText));
                        _installLicenseTextBox.Focus();
                        DialogResult = DialogResult.None;
                        return;
                    }
                }
                catch (Exception e2)
                {
                    DisplayMessage.Error (e2.Message);
                    DialogResult = DialogResult.None;
                    return;
                }
                finally
                {
                    Cursor = Cursors.Default;
                }
            }
            DialogResult = DialogResult.OK;
        }


        /// <summary>
        /// Recomputes the sequence from the current page, then moves to the previous page and
        /// cancels the base navigation.
        /// </summary>
        protected override void OnBackClick(object sender, System.ComponentModel.CancelEventArgs e)
        {
            UpdatePageSequence (false);
            
            SelectPage (_previousPage);
            e.Cancel = true;
        }

        /// <summary>
        /// Recomputes previous/next and the button states each time a page is entered.
        /// </summary>
        protected override void OnWizardPageEnter(WizardPage wp, WizardControl wc)
        {
            base.OnWizardPageEnter (wp, wc);

            UpdatePageSequence (false);

            if (_activateLicenseRadioButton.Checked)
            {
                _ticketIdTextBox.Focus();
            }
        }

        /// <summary>
        /// Disposes designer components before the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Overrides

        #region Helpers

        /// <summary>
        /// Sequences per option. Activate: choice, ticket, select, finish; with a repository
        /// selection: choice, ticket, finish. Install: choice, installation. Request: choice,
        /// request. With no radio checked only the choice page remains, so Finish is enabled there.
        /// </summary>
        private WizardPage[] CalculateVisibleWizardPages()
        {
            if (_activateLicenseRadioButton.Checked)
            {
                if (_repositoryResult == null)
                {
                    return new WizardPage[] { _whatToDoPage, _activationPage, _selectLicensePage, _activationFinishPage };
                }
                else
                {
                    return new WizardPage[] { _whatToDoPage, _activationPage, _activationFinishPage };
                }
            }
            else if (_installLicenseRadioButton.Checked)
            {
                return new WizardPage[] { _whatToDoPage, _installationPage };
            }
            else if (_requestLicenseRadioButton.Checked)
            {
                return new WizardPage[] { _whatToDoPage, _requestPage };
            }

            return new WizardPage[] { _whatToDoPage };
        }

        /// <summary>
        /// The current page must be part of the computed sequence. Finish is enabled only on the
        /// last page, Cancel always, and Help, Close and Update never.
        /// </summary>
        private void UpdatePageSequence(bool bInitialCall)
        {
            WizardPage[] visibleWizardPages = CalculateVisibleWizardPages();

            System.Diagnostics.Debug.Assert(visibleWizardPages != null && visibleWizardPages.Length != 0);

            WizardPage currentWizardPage;
            if (bInitialCall)
            {
                SelectPage(visibleWizardPages[0]);
                currentWizardPage = visibleWizardPages[0];
            }
            else
            {
                currentWizardPage = GetSelectedPage();
            }

            System.Diagnostics.Debug.Assert(currentWizardPage != null);

            // Example: in the four-page activation sequence with the ticket page at index 1,
            // previous is the choice page and next is the select page.
            int iSelectedPageIndex      = Array.IndexOf (visibleWizardPages, currentWizardPage);
            System.Diagnostics.Debug.Assert(iSelectedPageIndex >= 0);

            _previousPage               = null;
            if (iSelectedPageIndex > 0)
            {
                _previousPage = visibleWizardPages[iSelectedPageIndex - 1];
            }
            _nextPage                   = null;
            if (iSelectedPageIndex < visibleWizardPages.Length - 1)
            {
                _nextPage = visibleWizardPages[iSelectedPageIndex + 1];
            }

            wizardControl.EnableBackButton      = _previousPage != null ? WizardControl.Status.Enabled : WizardControl.Status.Disabled;
            wizardControl.EnableCancelButton    = WizardControl.Status.Enabled;
            wizardControl.EnableCloseButton     = WizardControl.Status.Disabled;
            wizardControl.EnableFinishButton    = _nextPage == null ? WizardControl.Status.Enabled : WizardControl.Status.Disabled;
            wizardControl.EnableHelpButton      = WizardControl.Status.Disabled;
            wizardControl.EnableNextButton      = _nextPage != null ? WizardControl.Status.Enabled : WizardControl.Status.Disabled;
            wizardControl.EnableUpdateButton    = WizardControl.Status.Disabled;
        }

        /// <summary>
        /// Seeds the save dialog with the current path and replaces it only when the user confirms.
        /// </summary>
        private void _saveRequestButton_Click(object sender, EventArgs e)
        {
            _saveRequestFileDialog.FileName = _contextFileTextBox.Text;
            if(_saveRequestFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                _contextFileTextBox.Text = _saveRequestFileDialog.FileName;
            }
        }

        /// <summary>
        /// Same pattern for the update file: the text box changes only when the dialog returns OK.
        /// </summary>
        private void _installLicenseButton_Click(object sender, EventArgs e)
        {
            _installLicenseFileDialog.FileName = _installLicenseTextBox.Text;
            if(_installLicenseFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                _installLicenseTextBox.Text = _installLicenseFileDialog.FileName;
            }
        }

        /// <summary>
        /// If no repository service can be created, nothing changes. A returned selection fills the
        /// ticket id and count label; a null result clears both, which brings the select page back
        /// into the sequence.
        /// </summary>
        private void OnBtnSelectFromRepClick(object sender, EventArgs e)
        {
            ILicenseRepositoryService service = APEnvironment.TryCreateLicenseRepositoryService();
            if (service != null)
            {
                _repositoryResult = service.Invoke();
                if (_repositoryResult != null)
                {
                    _ticketIdTextBox.Text = _repositoryResult.TicketId;
                    _lbSelectedLicenses.Text = string.Format(Strings.NumberSelectedText, _repositoryResult.SelectedLicenseIds.Count());
                }
                else
                {
                    _ticketIdTextBox.Text = string.Empty;
                    _lbSelectedLicenses.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Next requires a checked row and real license rows, so checking the placeholder row alone
        /// does not enable it.
        /// </summary>
        private void SetEnableNext()
        {
            if (_lvLicenses.CheckedItems.Count > 0 && _bOpenLicensesAvailable)
            {
                wizardControl.EnableNextButton = WizardControl.Status.Enabled;
            }
            else
            {
                wizardControl.EnableNextButton = WizardControl.Status.Disabled;
            }
        }

        /// <summary>
        /// ItemCheck fires before the check state changes, so CheckedItems still shows the old
        /// state here; the ItemChecked handler below runs afterwards and settles the final state.
        /// </summary>
        private void _lvLicenses_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            SetEnableNext();
        }

        private void _lvLicenses_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            SetEnableNext();
        }
        #endregion Helpers

        #region Windows Form Designer generated code

        /// <summary>
        /// Its SelectedIndex of 2 is replaced at load time by UpdatePageSequence(true), which
        /// selects the choice page.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InstallLicensesWizardDialog));
            this._activationPage = new WizardPage();
            this._lbSelectedLicenses = new System.Windows.Forms.Label();
            this._btnSelectFromRep = new System.Windows.Forms.Button();
            this._licenseServerComboBox = new System.Windows.Forms.ComboBox();
            this._ticketIdTextBox = new System.Windows.Forms.MaskedTextBox();
            this._activationFinishPage = new WizardPage();
            this._whatToDoPage = new WizardPage();
            this._installLicenseRadioButton = new System.Windows.Forms.RadioButton();
            this._requestLicenseRadioButton = new System.Windows.Forms.RadioButton();
            this.label6 = new System.Windows.Forms.Label();
            this._activateLicenseRadioButton = new System.Windows.Forms.RadioButton();
            this._requestPage = new WizardPage();
            this._contextFileButton = new System.Windows.Forms.Button();
            this._contextFileTextBox = new System.Windows.Forms.TextBox();
            this._vendorComboBox = new System.Windows.Forms.ComboBox();
            this._installationPage = new WizardPage();
            this._installLicenseButton = new System.Windows.Forms.Button();
            this._installLicenseTextBox = new System.Windows.Forms.TextBox();
            this._saveRequestFileDialog = new System.Windows.Forms.SaveFileDialog();
            this._installLicenseFileDialog = new System.Windows.Forms.OpenFileDialog();
            this._selectLicensePage = new WizardPage();
            this.label5 = new System.Windows.Forms.Label();
            this._lvLicenses = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label3 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label4 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label7 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label8 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label9 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label10 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label11 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label12 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label13 = new System.Windows.Forms.Label();
            this._activationPage.SuspendLayout();
            this._activationFinishPage.SuspendLayout();
            this._whatToDoPage.SuspendLayout();
            this._requestPage.SuspendLayout();
            this._installationPage.SuspendLayout();
            this._selectLicensePage.SuspendLayout();
            this.SuspendLayout();
            // 
            // wizardControl
            // 
            this.wizardControl.Picture = ((System.Drawing.Image)(resources.GetObject("wizardControl.Picture")));
            this.wizardControl.SelectedIndex = 2;
            resources.ApplyResources(this.wizardControl, "wizardControl");
            this.wizardControl.WizardPages.AddRange(new WizardPage[] {
                this._whatToDoPage,
                this._activationPage,
                this._selectLicensePage,
                this._requestPage,
                this._installationPage,
                this._activationFinishPage});
            // 
            // label1
            // 
            label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.FlatStyle = System.Windows.Forms.FlatStyle.System;
            label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(label4, "label4");
            label4.Name = "label4";
            // 
            // label7
            // 
            label7.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(label7, "label7");
            label7.Name = "label7";
            // 
            // label8
            // 
            label8.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(label8, "label8");
            label8.Name = "label8";
            // 
            // label9
            // 
            label9.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(label9, "label9");
            label9.Name = "label9";
            // 
            // label10
            // 
            label10.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(label10, "label10");
            label10.Name = "label10";
            // 
            // label11
            // 
            resources.ApplyResources(label11, "label11");
            label11.FlatStyle = System.Windows.Forms.FlatStyle.System;
            label11.Name = "label11";
            // 
            // label12
            // 
            resources.ApplyResources(label12, "label12");
            label12.FlatStyle = System.Windows.Forms.FlatStyle.System;
            label12.Name = "label12";
            // 
            // label13
            // 
            label13.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(label13, "label13");
            label13.Name = "label13";
            // 
            // _activationPage
            // 
            resources.ApplyResources(this._activationPage, "_activationPage");
            this._activationPage.Controls.Add(this._lbSelectedLicenses);
            this._activationPage.Controls.Add(this._btnSelectFromRep);
            this._activationPage.Controls.Add(this._licenseServerComboBox);
            this._activationPage.Controls.Add(this._ticketIdTextBox);
            this._activationPage.Controls.Add(label3);
            this._activationPage.Controls.Add(label2);
            this._activationPage.Controls.Add(label1);
            this._activationPage.FullPage = false;
            this._activationPage.Name = "_activationPage";
            this._activationPage.Selected = false;
            // 
            // _lbSelectedLicenses
            // 
            resources.ApplyResources(this._lbSelectedLicenses, "_lbSelectedLicenses");
            this._lbSelectedLicenses.Name = "_lbSelectedLicenses";
            // 
            // _btnSelectFromRep
            // 
            resources.ApplyResources(this._btnSelectFromRep, "_btnSelectFromRep");
            this._btnSelectFromRep.Name = "_btnSelectFromRep";
            this._btnSelectFromRep.UseVisualStyleBackColor = true;
            this._btnSelectFromRep.Click += new System.EventHandler(this.OnBtnSelectFromRepClick);
            // 
            // _licenseServerComboBox
            // 
            resources.ApplyResources(this._licenseServerComboBox, "_licenseServerComboBox");
            this._licenseServerComboBox.FormattingEnabled = true;
            this._licenseServerComboBox.Name = "_licenseServerComboBox";
            this._licenseServerComboBox.Sorted = true;
            // 
            // _ticketIdTextBox
            // 
            resources.ApplyResources(this._ticketIdTextBox, "_ticketIdTextBox");
            this._ticketIdTextBox.Name = "_ticketIdTextBox";
            // 
            // _activationFinishPage
            // 
            resources.ApplyResources(this._activationFinishPage, "_activationFinishPage");
            this._activationFinishPage.Controls.Add(label4);
            this._activationFinishPage.FullPage = false;
            this._activationFinishPage.Name = "_activationFinishPage";
            this._activationFinishPage.Selected = false;
            // 
            // _whatToDoPage
            // 
            resources.ApplyResources(this._whatToDoPage, "_whatToDoPage");
            this._whatToDoPage.Controls.Add(label8);
            this._whatToDoPage.Controls.Add(this._installLicenseRadioButton);
            this._whatToDoPage.Controls.Add(label7);
            this._whatToDoPage.Controls.Add(this._requestLicenseRadioButton);
            this._whatToDoPage.Controls.Add(this.label6);
            this._whatToDoPage.Controls.Add(this._activateLicenseRadioButton);
            this._whatToDoPage.FullPage = false;
            this._whatToDoPage.Name = "_whatToDoPage";
            this._whatToDoPage.Selected = false;
            // 
            // _installLicenseRadioButton
            // 
            resources.ApplyResources(this._installLicenseRadioButton, "_installLicenseRadioButton");
            this._installLicenseRadioButton.Name = "_installLicenseRadioButton";
            this._installLicenseRadioButton.UseVisualStyleBackColor = true;
            // 
            // _requestLicenseRadioButton
            // 
            resources.ApplyResources(this._requestLicenseRadioButton, "_requestLicenseRadioButton");
            this._requestLicenseRadioButton.Name = "_requestLicenseRadioButton";
            this._requestLicenseRadioButton.UseVisualStyleBackColor = true;
            // 
            // label6
            // 
            this.label6.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // _activateLicenseRadioButton
            // 
            resources.ApplyResources(this._activateLicenseRadioButton, "_activateLicenseRadioButton");
            this._activateLicenseRadioButton.Checked = true;
            this._activateLicenseRadioButton.Name = "_activateLicenseRadioButton";
            this._activateLicenseRadioButton.TabStop = true;
            this._activateLicenseRadioButton.UseVisualStyleBackColor = true;
            // 
            // _requestPage
            // 
            resources.ApplyResources(this._requestPage, "_requestPage");
            this._requestPage.Controls.Add(this._contextFileButton);
            this._requestPage.Controls.Add(label11);
            this._requestPage.Controls.Add(this._contextFileTextBox);
            this._requestPage.Controls.Add(label12);
            this._requestPage.Controls.Add(this._vendorComboBox);
            this._requestPage.Controls.Add(label10);
            this._requestPage.Controls.Add(label9);
            this._requestPage.FullPage = false;
            this._requestPage.Name = "_requestPage";
            this._requestPage.Selected = false;
            // 
            // _contextFileButton
            // 
            resources.ApplyResources(this._contextFileButton, "_contextFileButton");
            this._contextFileButton.Name = "_contextFileButton";
            this._contextFileButton.UseVisualStyleBackColor = true;
            this._contextFileButton.Click += new System.EventHandler(this._saveRequestButton_Click);
            // 
            // _contextFileTextBox
            // 
            resources.ApplyResources(this._contextFileTextBox, "_contextFileTextBox");
            this._contextFileTextBox.Name = "_contextFileTextBox";
            // 
            // _vendorComboBox
            // 
            this._vendorComboBox.FormattingEnabled = true;
            resources.ApplyResources(this._vendorComboBox, "_vendorComboBox");
            this._vendorComboBox.Name = "_vendorComboBox";
            this._vendorComboBox.Sorted = true;
            // 
            // _installationPage
            // 
            resources.ApplyResources(this._installationPage, "_installationPage");
            this._installationPage.Controls.Add(this._installLicenseButton);
            this._installationPage.Controls.Add(this._installLicenseTextBox);
            this._installationPage.Controls.Add(label13);
            this._installationPage.FullPage = false;
            this._installationPage.Name = "_installationPage";
            this._installationPage.Selected = false;
            // 
            // _installLicenseButton
            // 
            resources.ApplyResources(this._installLicenseButton, "_installLicenseButton");
            this._installLicenseButton.Name = "_installLicenseButton";
            this._installLicenseButton.UseVisualStyleBackColor = true;
            this._installLicenseButton.Click += new System.EventHandler(this._installLicenseButton_Click);
            // 
            // _installLicenseTextBox
            // 
            resources.ApplyResources(this._installLicenseTextBox, "_installLicenseTextBox");
            this._installLicenseTextBox.Name = "_installLicenseTextBox";
            // 
            // _saveRequestFileDialog
            // 
            this._saveRequestFileDialog.DefaultExt = "WibuCmRaC";
            resources.ApplyResources(this._saveRequestFileDialog, "_saveRequestFileDialog");
            // 
            // _installLicenseFileDialog
            // 
            this._installLicenseFileDialog.DefaultExt = "WibuCmRaU";
            this._installLicenseFileDialog.FileName = "openFileDialog1";
            resources.ApplyResources(this._installLicenseFileDialog, "_installLicenseFileDialog");
            // 
            // _selectLicensePage
            // 
            resources.ApplyResources(this._selectLicensePage, "_selectLicensePage");
            this._selectLicensePage.Controls.Add(this._lvLicenses);
            this._selectLicensePage.Controls.Add(this.label5);
            this._selectLicensePage.FullPage = false;
            this._selectLicensePage.Name = "_selectLicensePage";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // _lvLicenses
            // 
            this._lvLicenses.CheckBoxes = true;
            this._lvLicenses.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                this.columnHeader1,
                this.columnHeader2,
                this.columnHeader3,
                this.columnHeader4});
            resources.ApplyResources(this._lvLicenses, "_lvLicenses");
            this._lvLicenses.Name = "_lvLicenses";
            this._lvLicenses.UseCompatibleStateImageBehavior = false;
            this._lvLicenses.View = System.Windows.Forms.View.Details;
            this._lvLicenses.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this._lvLicenses_ItemCheck);
            this._lvLicenses.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this._lvLicenses_ItemChecked);
            // 
            // columnHeader1..4
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            resources.ApplyResources(this.columnHeader4, "columnHeader4");
            // 
            // InstallLicensesWizardDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InstallLicensesWizardDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this._activationPage.ResumeLayout(false);
            this._activationPage.PerformLayout();
            this._activationFinishPage.ResumeLayout(false);
            this._activationFinishPage.PerformLayout();
            this._whatToDoPage.ResumeLayout(false);
            this._whatToDoPage.PerformLayout();
            this._requestPage.ResumeLayout(false);
            this._requestPage.PerformLayout();
            this._installationPage.ResumeLayout(false);
            this._installationPage.PerformLayout();
            this._selectLicensePage.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion Windows Form Designer generated code
    }
}
