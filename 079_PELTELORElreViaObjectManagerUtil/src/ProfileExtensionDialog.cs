/*
 * Dialog that lists packages supplying types missing from a project and lets the user choose which
 * to add to an informational profile. The caller must call the IEnumerable overload of Initalize
 * with the profile, its name and the missing types before Execute shows the dialog over the frame
 * form. Afterwards the caller reads Result and ProfileToUse. Save Profile extends the profile by
 * the current selection, stores it under a chosen name and ticks the stored-profile box. Yes then
 * either reuses that name or extends the profile and writes it to a temporary file. Any model
 * change unticks the box, so the stored profile is reused only while the selection is unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities.Properties;
using PELTELOR.ElreVia.PackageManagement;

namespace PELTELOR.ElreVia.ObjectManagerUtilities
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_save_project_as.htm")]
    [TypeGuid("{0EC215B4-22F1-446F-A2F4-6F14121741F8}")]
    public partial class ProfileExtensionDialog : Form, IProfileExtensionDialog2
    {
        /// <summary>
        /// Holds a bare profile name when the stored profile is reused, or a full temporary file
        /// path when ProfileTemporarySaved.
        /// </summary>
        public string ProfileToUse { get; private set; }
        public ProfileExtensionResult Result{ get; private set; }
        
        private Profile _informationalProfile;
        private IEnumerable<MissingTypeInformation2> _missingTypes;
        /// <summary>
        /// Name passed to Initalize. It is used in the info text, the suggested save name and the
        /// temporary file name.
        /// </summary>
        private string _stSelectedProfileName;
        /// <summary>
        /// Name chosen in the save prompt. It stays null until Save Profile is confirmed.
        /// </summary>
        private string _stStoredProfile;
        private AddOnModel _model = new AddOnModel();

        public ProfileExtensionDialog()
        {
            InitializeComponent();

            if (APEnvironment.Engine.OEMCustomization.HasValue(null, @"Icon"))
                Icon = (System.Drawing.Icon)APEnvironment.Engine.OEMCustomization.GetValue(null, @"Icon");
            else
                Icon = Resources.ELREVIA;
            
            _addonView.Model = _model;
            // This handler is detached again in OnHandleDestroyed.
            _addonView.Model.Changed += OnModelChanged;
        }

        private void OnModelChanged(object sender, TreeTableModelEventArgs e)
        {
            // Any edit to the selection makes a previously stored profile stale, so reuse of it is
            // switched off.
            _cbUseStoredProfile.Checked = false;  
        }

        /// <summary>
        /// Not used
        /// </summary>
        public void Initalize(Profile informationalProfile, string stInformationalProfile, IDictionary<Guid, IPackageInstallationInfo> incompatibleTypesToPackage)
        {
            throw new NotSupportedException();
        }

        private void OnSaveProfileClick(object sender, EventArgs e)
        {
            // For example, profile name "Std" is suggested as "Std_" followed by the localized
            // suffix.
            EnterProfileNameDialog dlg = new EnterProfileNameDialog(_stSelectedProfileName + @"_" + Strings.ExtendedProfileSuffix);

            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                try
                {
                    _stStoredProfile = dlg.ProfileName;
                    ExtendProfileBySelection(_informationalProfile, _stStoredProfile);
                    Common.SaveCustomInformationalProfile(_informationalProfile, _stStoredProfile);

                    _cbUseStoredProfile.Enabled = true;
                    _cbUseStoredProfile.Checked = true;
                }
                catch (Exception ex)
                {
                    APEnvironment.MessageService.Error(ex.Message, "SaveProfileFailed");
                }
            }
        }

        /// <summary>
        /// Walks only the top-level nodes. Column 0 holds the checked state and column 2 the chosen
        /// version. For each checked node, the installed package with that id and version has each
        /// of its plug-ins added as a controlled extension keyed by the profile name without
        /// extension, e.g. "FileSaveAs:Std_ext". The missing types owned by the package are
        /// collected and finally written to the primary project's auxiliary file, even when none
        /// were collected.
        /// </summary>
        private void ExtendProfileBySelection(Profile profile, string stSelectedProfile)
        {
            List<MissingTypeInformation2> _missingTypesToSave = new List<MissingTypeInformation2>();
            for (int n = 0; n < _addonView.Model.Sentinel.ChildCount; ++n)
            {
                AddOnNode node = _addonView.Model.Sentinel.GetChild(n) as AddOnNode;
                if (node != null)
                {
                    bool bChecked;
                    // Nodes whose first value does not parse as a boolean are skipped like
                    // unchecked ones.
                    if (bool.TryParse(node.GetValue(0).ToString(), out bChecked))
                    {
                        if (bChecked)
                        {
                            FixedChoiceCellTreeTableViewCellData cell = node.GetValue(2) as FixedChoiceCellTreeTableViewCellData;

                            if (cell != null)
                            {
                                Version version = (Version)cell.Items[cell.Selection];
                                IPackageInstallationInfo2 package = Common.InstalledPackages.Value.FirstOrDefault(p => p.Id == node.PackageGuid && p.Version == version) as IPackageInstallationInfo2;

                                if (package != null)
                                {
                                    foreach (var plugIn in package.PluginInfos)
                                    {
                                        _informationalProfile.AddControlledExtension(string.Format("FileSaveAs:{0}", Path.GetFileNameWithoutExtension(stSelectedProfile)), plugIn.PluginGuid, plugIn.PluginVersion);
                                    }
                                }

                                // Missing types without an owning package id are never collected.
                                foreach (var missingType in _missingTypes.Where(p => p.OwningPackageId != Guid.Empty && p.OwningPackageId == node.PackageGuid))
                                    _missingTypesToSave.Add(missingType);
                            }
                        }
                    }
                }
            }

            var project = APEnvironment.Engine.Projects.PrimaryProject;

            // Without a primary project, the collected list is not stored anywhere.
            if (project != null)
                Common.SaveToAuxilaryFile(project.Handle, _missingTypesToSave);
        }

        private void OnYesClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Yes;

            // A stored profile is reused only if the box is still ticked and a name was actually
            // saved. In that case the profile is not extended again.
            if (_cbUseStoredProfile.Checked && !string.IsNullOrEmpty(_stStoredProfile))
            {
                ProfileToUse = _stStoredProfile;
                Result = ProfileExtensionResult.ProfileSaved;
                return;
            }

            ExtendProfileBySelection(_informationalProfile, _stSelectedProfileName);
            // For example, "Std" gives <temp folder>\Std.profile.
            ProfileToUse = Path.Combine(Path.GetTempPath(), _stSelectedProfileName + ".profile");
            Common.SaveProfile(_informationalProfile, ProfileToUse);
            Result = ProfileExtensionResult.ProfileTemporarySaved;
        }

        private void OnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Result = ProfileExtensionResult.Cancel;
        }

        /// <summary>
        /// Continuing without the missing types leaves the profile and the project untouched.
        /// </summary>
        private void OnNo_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.No;
            Result = ProfileExtensionResult.ContinueWithoutMissingTypes;
        }

        public void Execute()
        {
            // Shown modally and owned by the host's frame form, so the call returns only after a
            // button closes the dialog.
            ShowDialog(APEnvironment.FrameForm);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            _addonView.Model.Changed -= OnModelChanged;
            base.OnHandleDestroyed(e);  
        }

        #region IProfileExtensionDialog2 Members

        /// <summary>
        /// Each argument is checked before it is stored, so an invalid call throws
        /// ArgumentNullException. Refill then rebuilds the list from the missing types.
        /// </summary>
        public void Initalize(Profile informationalProfile, string stInformationalProfile, IEnumerable<MissingTypeInformation2> missingTypes)
        {
            if (string.IsNullOrEmpty(stInformationalProfile))
                throw new ArgumentNullException("stInformationalProfile");
            _stSelectedProfileName = stInformationalProfile;

            if (informationalProfile == null)
                throw new ArgumentNullException("informationalProfile");
            _informationalProfile = informationalProfile;

            if (missingTypes == null)
                throw new ArgumentNullException("incompatibleTypes");
            _missingTypes = missingTypes;

            _lbInfo.Text = string.Format(Strings.DataLossInfoText, _stSelectedProfileName);

            _model.Refill(missingTypes);
        }

        #endregion
    }
}
