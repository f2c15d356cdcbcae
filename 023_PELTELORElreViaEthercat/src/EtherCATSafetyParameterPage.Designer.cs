namespace PELTELOR.ElreVia.Ethercat
{
    partial class EtherCATSafetyParameterPage
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EtherCATSafetyParameterPage));
            this._numFQuameVikAddress = new PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._numVersion = new PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning();
            this.label2 = new System.Windows.Forms.Label();
            this._grpSafety = new System.Windows.Forms.GroupBox();
            this._btDelete = new System.Windows.Forms.Button();
            this._grpUserAdmin = new System.Windows.Forms.GroupBox();
            this._userListView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._btChangePassword = new System.Windows.Forms.Button();
            this._btDeleteUser = new System.Windows.Forms.Button();
            this._btAddUser = new System.Windows.Forms.Button();
            this._btUploadUser = new System.Windows.Forms.Button();
            this._btHistory = new System.Windows.Forms.Button();
            this._btUpload = new System.Windows.Forms.Button();
            this._btDownload = new System.Windows.Forms.Button();
            this._grpDiagnosis = new System.Windows.Forms.GroupBox();
            this._diagnosisListView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._btReadDiagnosis = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this._panelDownload = new System.Windows.Forms.Panel();
            this._panelParameters = new System.Windows.Forms.Panel();
            this._btRestoreMode = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this._numFQuameVikAddress)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numVersion)).BeginInit();
            this._grpSafety.SuspendLayout();
            this._grpUserAdmin.SuspendLayout();
            this._grpDiagnosis.SuspendLayout();
            this.panel1.SuspendLayout();
            this._panelDownload.SuspendLayout();
            this._panelParameters.SuspendLayout();
            this.SuspendLayout();
            // 
            // _numFQuameVikAddress
            // 
            resources.ApplyResources(this._numFQuameVikAddress, "_numFQuameVikAddress");
            this._numFQuameVikAddress.Name = "_numFQuameVikAddress";
            this._numFQuameVikAddress.ValueChanged += new System.EventHandler(this._numFQuameVikAddress_ValueChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this._numVersion);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this._numFQuameVikAddress);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _numVersion
            // 
            resources.ApplyResources(this._numVersion, "_numVersion");
            this._numVersion.Name = "_numVersion";
            this._numVersion.ValueChanged += new System.EventHandler(this._numVersion_ValueChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _grpSafety
            // 
            resources.ApplyResources(this._grpSafety, "_grpSafety");
            this._grpSafety.Controls.Add(this._btDelete);
            this._grpSafety.Controls.Add(this._grpUserAdmin);
            this._grpSafety.Controls.Add(this._btUpload);
            this._grpSafety.Controls.Add(this._btDownload);
            this._grpSafety.Controls.Add(this._grpDiagnosis);
            this._grpSafety.Name = "_grpSafety";
            this._grpSafety.TabStop = false;
            // 
            // _btDelete
            // 
            resources.ApplyResources(this._btDelete, "_btDelete");
            this._btDelete.Name = "_btDelete";
            this._btDelete.UseVisualStyleBackColor = true;
            this._btDelete.Click += new System.EventHandler(this._btDelete_Click);
            // 
            // _grpUserAdmin
            // 
            resources.ApplyResources(this._grpUserAdmin, "_grpUserAdmin");
            this._grpUserAdmin.Controls.Add(this._userListView);
            this._grpUserAdmin.Controls.Add(this._btChangePassword);
            this._grpUserAdmin.Controls.Add(this._btDeleteUser);
            this._grpUserAdmin.Controls.Add(this._btAddUser);
            this._grpUserAdmin.Controls.Add(this._btUploadUser);
            this._grpUserAdmin.Controls.Add(this._btHistory);
            this._grpUserAdmin.Name = "_grpUserAdmin";
            this._grpUserAdmin.TabStop = false;
            // 
            // _userListView
            // 
            this._userListView.AllowColumnReorder = false;
            resources.ApplyResources(this._userListView, "_userListView");
            this._userListView.AutoRestoreSelection = false;
            this._userListView.BackColor = System.Drawing.SystemColors.Window;
            this._userListView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._userListView.DoNotShrinkColumnsAutomatically = false;
            this._userListView.ForceFocusOnClick = false;
            this._userListView.GridLines = true;
            this._userListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._userListView.HideSelection = false;
            this._userListView.ImmediateEdit = false;
            this._userListView.Indent = 20;
            this._userListView.KeepColumnWidthsAdjusted = true;
            this._userListView.Model = null;
            this._userListView.MultiSelect = false;
            this._userListView.Name = "_userListView";
            this._userListView.NoSearchStrings = false;
            this._userListView.OnlyWhenFocused = false;
            this._userListView.OpenEditOnDblClk = false;
            this._userListView.ReadOnly = false;
            this._userListView.Scrollable = true;
            this._userListView.ShowLines = true;
            this._userListView.ShowPlusMinus = true;
            this._userListView.ShowRootLines = true;
            this._userListView.ToggleOnDblClk = false;
            this._userListView.SelectionChanged += new System.EventHandler(this._userListView_SelectionChanged);
            // 
            // _btChangePassword
            // 
            resources.ApplyResources(this._btChangePassword, "_btChangePassword");
            this._btChangePassword.Name = "_btChangePassword";
            this._btChangePassword.UseVisualStyleBackColor = true;
            this._btChangePassword.Click += new System.EventHandler(this._btChangePassword_Click);
            // 
            // _btDeleteUser
            // 
            resources.ApplyResources(this._btDeleteUser, "_btDeleteUser");
            this._btDeleteUser.Name = "_btDeleteUser";
            this._btDeleteUser.UseVisualStyleBackColor = true;
            this._btDeleteUser.Click += new System.EventHandler(this._btDeleteUser_Click);
            // 
            // _btAddUser
            // 
            resources.ApplyResources(this._btAddUser, "_btAddUser");
            this._btAddUser.Name = "_btAddUser";
            this._btAddUser.UseVisualStyleBackColor = true;
            this._btAddUser.Click += new System.EventHandler(this._btAddUser_Click);
            // 
            // _btUploadUser
            // 
            resources.ApplyResources(this._btUploadUser, "_btUploadUser");
            this._btUploadUser.Name = "_btUploadUser";
            this._btUploadUser.UseVisualStyleBackColor = true;
            this._btUploadUser.Click += new System.EventHandler(this._btUploadUser_Click);
            // 
            // _btHistory
            // 
            resources.ApplyResources(this._btHistory, "_btHistory");
            this._btHistory.Name = "_btHistory";
            this._btHistory.UseVisualStyleBackColor = true;
            this._btHistory.Click += new System.EventHandler(this._btHistory_Click);
            // 
            // _btUpload
            // 
            resources.ApplyResources(this._btUpload, "_btUpload");
            this._btUpload.Name = "_btUpload";
            this._btUpload.UseVisualStyleBackColor = true;
            this._btUpload.Click += new System.EventHandler(this._btUpload_Click);
            // 
            // _btDownload
            // 
            resources.ApplyResources(this._btDownload, "_btDownload");
            this._btDownload.Name = "_btDownload";
            this._btDownload.UseVisualStyleBackColor = true;
            this._btDownload.Click += new System.EventHandler(this._btDownload_Click);
            // 
            // _grpDiagnosis
            // 
            resources.ApplyResources(this._grpDiagnosis, "_grpDiagnosis");
            this._grpDiagnosis.Controls.Add(this._diagnosisListView);
            this._grpDiagnosis.Controls.Add(this._btReadDiagnosis);
            this._grpDiagnosis.Name = "_grpDiagnosis";
            this._grpDiagnosis.TabStop = false;
            // 
            // _diagnosisListView
            // 
            this._diagnosisListView.AllowColumnReorder = false;
            resources.ApplyResources(this._diagnosisListView, "_diagnosisListView");
            this._diagnosisListView.AutoRestoreSelection = false;
            this._diagnosisListView.BackColor = System.Drawing.SystemColors.Window;
            this._diagnosisListView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._diagnosisListView.DoNotShrinkColumnsAutomatically = false;
            this._diagnosisListView.ForceFocusOnClick = false;
            this._diagnosisListView.GridLines = true;
            this._diagnosisListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._diagnosisListView.HideSelection = false;
            this._diagnosisListView.ImmediateEdit = false;
            this._diagnosisListView.Indent = 20;
            this._diagnosisListView.KeepColumnWidthsAdjusted = true;
            this._diagnosisListView.Model = null;
            this._diagnosisListView.MultiSelect = false;
            this._diagnosisListView.Name = "_diagnosisListView";
            this._diagnosisListView.NoSearchStrings = false;
            this._diagnosisListView.OnlyWhenFocused = false;
            this._diagnosisListView.OpenEditOnDblClk = false;
            this._diagnosisListView.ReadOnly = false;
            this._diagnosisListView.Scrollable = true;
            this._diagnosisListView.ShowLines = true;
            this._diagnosisListView.ShowPlusMinus = true;
            this._diagnosisListView.ShowRootLines = true;
            this._diagnosisListView.ToggleOnDblClk = false;
            // 
            // _btReadDiagnosis
            // 
            resources.ApplyResources(this._btReadDiagnosis, "_btReadDiagnosis");
            this._btReadDiagnosis.Name = "_btReadDiagnosis";
            this._btReadDiagnosis.UseVisualStyleBackColor = true;
            this._btReadDiagnosis.Click += new System.EventHandler(this._btReadDiagnosis_Click);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this._panelDownload);
            this.panel1.Controls.Add(this._panelParameters);
            this.panel1.Name = "panel1";
            // 
            // _panelDownload
            // 
            this._panelDownload.Controls.Add(this._grpSafety);
            resources.ApplyResources(this._panelDownload, "_panelDownload");
            this._panelDownload.Name = "_panelDownload";
            // 
            // _panelParameters
            // 
            this._panelParameters.Controls.Add(this._btRestoreMode);
            this._panelParameters.Controls.Add(this.groupBox1);
            resources.ApplyResources(this._panelParameters, "_panelParameters");
            this._panelParameters.Name = "_panelParameters";
            // 
            // _btRestoreMode
            // 
            resources.ApplyResources(this._btRestoreMode, "_btRestoreMode");
            this._btRestoreMode.Name = "_btRestoreMode";
            this._btRestoreMode.UseVisualStyleBackColor = true;
            this._btRestoreMode.Click += new System.EventHandler(this._btRestoreMode_Click);
            // 
            // EtherCATSafetyParameterPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "EtherCATSafetyParameterPage";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.SafetyParameterPage_Paint);
            ((System.ComponentModel.ISupportInitialize)(this._numFQuameVikAddress)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numVersion)).EndInit();
            this._grpSafety.ResumeLayout(false);
            this._grpUserAdmin.ResumeLayout(false);
            this._grpDiagnosis.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this._panelDownload.ResumeLayout(false);
            this._panelParameters.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning _numFQuameVikAddress;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox _grpSafety;
        private System.Windows.Forms.Button _btDownload;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel _panelDownload;
        private System.Windows.Forms.Panel _panelParameters;
        private System.Windows.Forms.Button _btUpload;
        private System.Windows.Forms.Button _btHistory;
        private PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning _numVersion;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button _btReadDiagnosis;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _diagnosisListView;
        private System.Windows.Forms.GroupBox _grpDiagnosis;
        private System.Windows.Forms.GroupBox _grpUserAdmin;
        private System.Windows.Forms.Button _btChangePassword;
        private System.Windows.Forms.Button _btDeleteUser;
        private System.Windows.Forms.Button _btAddUser;
        private System.Windows.Forms.Button _btUploadUser;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _userListView;
        private System.Windows.Forms.Button _btRestoreMode;
        private System.Windows.Forms.Button _btDelete;
    }
}
