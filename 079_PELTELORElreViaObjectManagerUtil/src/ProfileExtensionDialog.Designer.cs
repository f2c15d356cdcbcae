namespace PELTELOR.ElreVia.ObjectManagerUtilities
{
    partial class ProfileExtensionDialog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProfileExtensionDialog));
            this._lbInfo = new System.Windows.Forms.Label();
            this._addonView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._btnSaveProfile = new System.Windows.Forms.Button();
            this._btnNo = new System.Windows.Forms.Button();
            this._btnYes = new System.Windows.Forms.Button();
            this._cbUseStoredProfile = new System.Windows.Forms.CheckBox();
            this._btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _lbInfo
            // 
            resources.ApplyResources(this._lbInfo, "_lbInfo");
            this._lbInfo.Name = "_lbInfo";
            // 
            // _addonView
            // 
            this._addonView.AllowColumnReorder = false;
            this._addonView.AutoRestoreSelection = false;
            resources.ApplyResources(this._addonView, "_addonView");
            this._addonView.BackColor = System.Drawing.SystemColors.Window;
            this._addonView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._addonView.DoNotShrinkColumnsAutomatically = true;
            this._addonView.ForceFocusOnClick = true;
            this._addonView.GridLines = false;
            this._addonView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._addonView.ImmediateEdit = true;
            this._addonView.Indent = 20;
            this._addonView.KeepColumnWidthsAdjusted = true;
            this._addonView.Model = null;
            this._addonView.MultiSelect = false;
            this._addonView.Name = "_addonView";
            this._addonView.NoSearchStrings = false;
            this._addonView.OnlyWhenFocused = false;
            this._addonView.OpenEditOnDblClk = true;
            this._addonView.ReadOnly = false;
            this._addonView.Scrollable = true;
            this._addonView.ShowLines = false;
            this._addonView.ShowPlusMinus = true;
            this._addonView.ShowRootLines = false;
            this._addonView.ToggleOnDblClk = false;
            // 
            // _btnSaveProfile
            // 
            resources.ApplyResources(this._btnSaveProfile, "_btnSaveProfile");
            this._btnSaveProfile.Name = "_btnSaveProfile";
            this._btnSaveProfile.UseVisualStyleBackColor = true;
            this._btnSaveProfile.Click += new System.EventHandler(this.OnSaveProfileClick);
            // 
            // _btnNo
            // 
            resources.ApplyResources(this._btnNo, "_btnNo");
            this._btnNo.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnNo.Name = "_btnNo";
            this._btnNo.UseVisualStyleBackColor = true;
            this._btnNo.Click += new System.EventHandler(this.OnNo_Click);
            // 
            // _btnYes
            // 
            resources.ApplyResources(this._btnYes, "_btnYes");
            this._btnYes.Name = "_btnYes";
            this._btnYes.UseVisualStyleBackColor = true;
            this._btnYes.Click += new System.EventHandler(this.OnYesClick);
            // 
            // _cbUseStoredProfile
            // 
            resources.ApplyResources(this._cbUseStoredProfile, "_cbUseStoredProfile");
            this._cbUseStoredProfile.Name = "_cbUseStoredProfile";
            this._cbUseStoredProfile.UseVisualStyleBackColor = true;
            // 
            // _btnCancel
            // 
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this._btnCancel, "_btnCancel");
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.UseVisualStyleBackColor = true;
            this._btnCancel.Click += new System.EventHandler(this.OnCancel_Click);
            // 
            // ProfileExtensionDialog
            // 
            this.AcceptButton = this._btnYes;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btnCancel;
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._cbUseStoredProfile);
            this.Controls.Add(this._btnYes);
            this.Controls.Add(this._btnNo);
            this.Controls.Add(this._btnSaveProfile);
            this.Controls.Add(this._addonView);
            this.Controls.Add(this._lbInfo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProfileExtensionDialog";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label _lbInfo;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _addonView;
        private System.Windows.Forms.Button _btnSaveProfile;
        private System.Windows.Forms.Button _btnNo;
        private System.Windows.Forms.Button _btnYes;
        private System.Windows.Forms.CheckBox _cbUseStoredProfile;
        private System.Windows.Forms.Button _btnCancel;
    }
}
