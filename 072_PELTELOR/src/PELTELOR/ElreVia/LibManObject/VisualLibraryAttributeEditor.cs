/*
 * A fixed dialog lets the user browse for a library or ignore the choice, and exposes the outcome
 * as a string. Ignore sets a marker value with OK. Browse stores the selected library and returns
 * OK only when a library was chosen. Cancel closes through the designer-assigned DialogResult
 * without touching the result. A separate settings class looks up a registered target setting by
 * its path.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.LibManObject
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_dlg_options_v23_convert.htm")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/core_elreviaprojectconverter_options_home.htm")]
    public class TargetLibraryLabelTreeTableViewEditorDialog : Form
    {
        #region -- members --
        /// <summary>
        /// Stays null unless Ignore or Browse sets it. It is either the "$ignore$" marker or the
        /// value returned by SelectLibrary.
        /// </summary>
        String _stResult;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button _browseButton;
        private System.Windows.Forms.Button _ignoreButton;
        private System.Windows.Forms.Button _cancelButton;
        #endregion

        #region -- constructor & destructor --
        public TargetLibraryLabelTreeTableViewEditorDialog()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region -- public properties --
        /// <summary>
        /// Callers should check DialogResult first, since Cancel and an empty browse both leave
        /// this null or unchanged.
        /// </summary>
        public String Result
        {
            get
            {
                return _stResult;
            }
        }
        #endregion


        private void _ignoreButton_Click(object sender, EventArgs e)
        {
           // This marker string is how callers tell "ignore" apart from a selected library.
           _stResult = "$ignore$";
           this.DialogResult = DialogResult.OK;
           this.Close();
        }

        private void _browseButton_Click(object sender, EventArgs e)
        {
            string filter = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),"SelectLibrary");
            string description = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),"SelectLibraryDescription");

           _stResult = APEnvironment.LibraryUIServices.SelectLibrary(this, filter, description);
            // A null selection counts as Cancel, so OK always comes with a non-null Result.
            this.DialogResult = _stResult == null ? DialogResult.Cancel : DialogResult.OK;
           this.Close();
        }

        #region -- designer --
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TargetLibraryLabelTreeTableViewEditorDialog));
            this._browseButton = new System.Windows.Forms.Button();
            this._ignoreButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _browseButton
            // 
            this._browseButton.AccessibleDescription = null;
            this._browseButton.AccessibleName = null;
            resources.ApplyResources(this._browseButton, "_browseButton");
            this._browseButton.BackgroundImage = null;
            this._browseButton.Font = null;
            this._browseButton.Name = "_browseButton";
            this._browseButton.UseVisualStyleBackColor = true;
            this._browseButton.Click += new System.EventHandler(this._browseButton_Click);
            // 
            // _ignoreButton
            // 
            this._ignoreButton.AccessibleDescription = null;
            this._ignoreButton.AccessibleName = null;
            resources.ApplyResources(this._ignoreButton, "_ignoreButton");
            this._ignoreButton.BackgroundImage = null;
            this._ignoreButton.Font = null;
            this._ignoreButton.Name = "_ignoreButton";
            this._ignoreButton.UseVisualStyleBackColor = true;
            this._ignoreButton.Click += new System.EventHandler(this._ignoreButton_Click);
            // 
            // _cancelButton
            // 
            this._cancelButton.AccessibleDescription = null;
            this._cancelButton.AccessibleName = null;
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.BackgroundImage = null;
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Font = null;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // TargetLibraryLabelTreeTableViewEditorDialog
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._ignoreButton);
            this.Controls.Add(this._browseButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TargetLibraryLabelTreeTableViewEditorDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }
        #endregion
    }

    [TypeGuid("{498B5EC1-96F1-4B02-B9A7-440C188AC76C}")]
    internal class LocalTargetSettings : PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsUser
    {
        #region -- settings --
        internal static PELTELOR.ElreVia.Core.TargetSettings.IRegisteredTargetSetting PlaceholderLibraries
        {
            get
            {
                // The setting is looked up again on every access, with no caching.
                return APEnvironment.TargetSettingsProvider.GetSetting(@"library-management\placeholder-libraries");
            }
        }
        #endregion
    }
}
