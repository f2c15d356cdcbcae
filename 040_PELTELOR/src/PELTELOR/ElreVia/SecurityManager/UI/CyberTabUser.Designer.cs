namespace PELTELOR.ElreVia.SecurityManager.UI
{
    partial class CyberTabUser
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CyberTabUser));
            this._grbSecurityLevel = new System.Windows.Forms.GroupBox();
            this.label8 = new System.Windows.Forms.Label();
            this._cbxProjectSignature = new System.Windows.Forms.CheckBox();
            this._cbxBootAppSignature = new System.Windows.Forms.CheckBox();
            this._cbxBootAppEncryption = new System.Windows.Forms.CheckBox();
            this._cbxProjectEncryption = new System.Windows.Forms.CheckBox();
            this._cbxCommEncryption = new System.Windows.Forms.CheckBox();
            this._grbUserProfile = new System.Windows.Forms.GroupBox();
            this._btnDeleteEncryption = new System.Windows.Forms.Button();
            this._btnDeleteCommunication = new System.Windows.Forms.Button();
            this._panelEncryption = new System.Windows.Forms.Panel();
            this._btnSelectEncryption = new System.Windows.Forms.Button();
            this._btnDeleteSignature = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this._btnDeleteProfile = new System.Windows.Forms.Button();
            this._panelCommunication = new System.Windows.Forms.Panel();
            this._btnAddProfile = new System.Windows.Forms.Button();
            this._panelSignature = new System.Windows.Forms.Panel();
            this._cbUserProfile = new System.Windows.Forms.ComboBox();
            this._btnSelectSignature = new System.Windows.Forms.Button();
            this._btnSelectCommunication = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this._tooltip = new System.Windows.Forms.ToolTip(this.components);
            this._grbSecurityLevel.SuspendLayout();
            this._grbUserProfile.SuspendLayout();
            this.SuspendLayout();
            // 
            // _grbSecurityLevel
            // 
            resources.ApplyResources(this._grbSecurityLevel, "_grbSecurityLevel");
            this._grbSecurityLevel.Controls.Add(this.label8);
            this._grbSecurityLevel.Controls.Add(this._cbxProjectSignature);
            this._grbSecurityLevel.Controls.Add(this._cbxBootAppSignature);
            this._grbSecurityLevel.Controls.Add(this._cbxBootAppEncryption);
            this._grbSecurityLevel.Controls.Add(this._cbxProjectEncryption);
            this._grbSecurityLevel.Controls.Add(this._cbxCommEncryption);
            this._grbSecurityLevel.Name = "_grbSecurityLevel";
            this._grbSecurityLevel.TabStop = false;
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // _cbxProjectSignature
            // 
            resources.ApplyResources(this._cbxProjectSignature, "_cbxProjectSignature");
            this._cbxProjectSignature.Name = "_cbxProjectSignature";
            this._cbxProjectSignature.UseVisualStyleBackColor = true;
            this._cbxProjectSignature.CheckedChanged += new System.EventHandler(this._cbxProjectSigning_CheckedChanged);
            // 
            // _cbxBootAppSignature
            // 
            resources.ApplyResources(this._cbxBootAppSignature, "_cbxBootAppSignature");
            this._cbxBootAppSignature.Name = "_cbxBootAppSignature";
            this._cbxBootAppSignature.UseVisualStyleBackColor = true;
            this._cbxBootAppSignature.CheckedChanged += new System.EventHandler(this._cbxBootProjectSignature_CheckedChanged);
            // 
            // _cbxBootAppEncryption
            // 
            resources.ApplyResources(this._cbxBootAppEncryption, "_cbxBootAppEncryption");
            this._cbxBootAppEncryption.Name = "_cbxBootAppEncryption";
            this._cbxBootAppEncryption.UseVisualStyleBackColor = true;
            this._cbxBootAppEncryption.CheckedChanged += new System.EventHandler(this._cbxBootProjectEncryption_CheckedChanged);
            // 
            // _cbxProjectEncryption
            // 
            resources.ApplyResources(this._cbxProjectEncryption, "_cbxProjectEncryption");
            this._cbxProjectEncryption.Name = "_cbxProjectEncryption";
            this._cbxProjectEncryption.UseVisualStyleBackColor = true;
            this._cbxProjectEncryption.CheckedChanged += new System.EventHandler(this._cbxProjectEncryption_CheckedChanged);
            // 
            // _cbxCommEncryption
            // 
            resources.ApplyResources(this._cbxCommEncryption, "_cbxCommEncryption");
            this._cbxCommEncryption.Name = "_cbxCommEncryption";
            this._cbxCommEncryption.UseVisualStyleBackColor = true;
            this._cbxCommEncryption.CheckedChanged += new System.EventHandler(this._cbxCommEncryption_CheckedChanged);
            // 
            // _grbUserProfile
            // 
            resources.ApplyResources(this._grbUserProfile, "_grbUserProfile");
            this._grbUserProfile.Controls.Add(this._btnDeleteEncryption);
            this._grbUserProfile.Controls.Add(this._btnDeleteCommunication);
            this._grbUserProfile.Controls.Add(this._panelEncryption);
            this._grbUserProfile.Controls.Add(this._btnSelectEncryption);
            this._grbUserProfile.Controls.Add(this._btnDeleteSignature);
            this._grbUserProfile.Controls.Add(this.label3);
            this._grbUserProfile.Controls.Add(this._btnDeleteProfile);
            this._grbUserProfile.Controls.Add(this._panelCommunication);
            this._grbUserProfile.Controls.Add(this._btnAddProfile);
            this._grbUserProfile.Controls.Add(this._panelSignature);
            this._grbUserProfile.Controls.Add(this._cbUserProfile);
            this._grbUserProfile.Controls.Add(this._btnSelectSignature);
            this._grbUserProfile.Controls.Add(this._btnSelectCommunication);
            this._grbUserProfile.Controls.Add(this.label2);
            this._grbUserProfile.Controls.Add(this.label1);
            this._grbUserProfile.Name = "_grbUserProfile";
            this._grbUserProfile.TabStop = false;
            // 
            // _btnDeleteEncryption
            // 
            resources.ApplyResources(this._btnDeleteEncryption, "_btnDeleteEncryption");
            this._btnDeleteEncryption.Name = "_btnDeleteEncryption";
            this._btnDeleteEncryption.UseVisualStyleBackColor = true;
            this._btnDeleteEncryption.Click += new System.EventHandler(this._btnDeleteEncryption_Click);
            // 
            // _btnDeleteCommunication
            // 
            resources.ApplyResources(this._btnDeleteCommunication, "_btnDeleteCommunication");
            this._btnDeleteCommunication.Name = "_btnDeleteCommunication";
            this._btnDeleteCommunication.UseVisualStyleBackColor = true;
            this._btnDeleteCommunication.Click += new System.EventHandler(this._btnDeleteCommunication_Click);
            // 
            // _panelEncryption
            // 
            resources.ApplyResources(this._panelEncryption, "_panelEncryption");
            this._panelEncryption.Name = "_panelEncryption";
            // 
            // _btnSelectEncryption
            // 
            this._btnSelectEncryption.Image = global::PELTELOR.ElreVia.SecurityManager.UI.Resources.BitmapCertStoreOpen;
            resources.ApplyResources(this._btnSelectEncryption, "_btnSelectEncryption");
            this._btnSelectEncryption.Name = "_btnSelectEncryption";
            this._btnSelectEncryption.UseVisualStyleBackColor = true;
            this._btnSelectEncryption.Click += new System.EventHandler(this._btnSelectEncryption_Click);
            // 
            // _btnDeleteSignature
            // 
            resources.ApplyResources(this._btnDeleteSignature, "_btnDeleteSignature");
            this._btnDeleteSignature.Name = "_btnDeleteSignature";
            this._btnDeleteSignature.UseVisualStyleBackColor = true;
            this._btnDeleteSignature.Click += new System.EventHandler(this._btnDeleteSignature_Click);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _btnDeleteProfile
            // 
            resources.ApplyResources(this._btnDeleteProfile, "_btnDeleteProfile");
            this._btnDeleteProfile.Name = "_btnDeleteProfile";
            this._btnDeleteProfile.UseVisualStyleBackColor = true;
            this._btnDeleteProfile.Click += new System.EventHandler(this._btnDeleteProfile_Click);
            // 
            // _panelCommunication
            // 
            resources.ApplyResources(this._panelCommunication, "_panelCommunication");
            this._panelCommunication.Name = "_panelCommunication";
            // 
            // _btnAddProfile
            // 
            resources.ApplyResources(this._btnAddProfile, "_btnAddProfile");
            this._btnAddProfile.Name = "_btnAddProfile";
            this._btnAddProfile.UseVisualStyleBackColor = true;
            this._btnAddProfile.Click += new System.EventHandler(this._btnAddProfile_Click);
            // 
            // _panelSignature
            // 
            resources.ApplyResources(this._panelSignature, "_panelSignature");
            this._panelSignature.Name = "_panelSignature";
            // 
            // _cbUserProfile
            // 
            this._cbUserProfile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbUserProfile.FormattingEnabled = true;
            resources.ApplyResources(this._cbUserProfile, "_cbUserProfile");
            this._cbUserProfile.Name = "_cbUserProfile";
            this._cbUserProfile.SelectedIndexChanged += new System.EventHandler(this._cbProfile_SelectedIndexChanged);
            // 
            // _btnSelectSignature
            // 
            this._btnSelectSignature.Image = global::PELTELOR.ElreVia.SecurityManager.UI.Resources.BitmapCertStoreOpen;
            resources.ApplyResources(this._btnSelectSignature, "_btnSelectSignature");
            this._btnSelectSignature.Name = "_btnSelectSignature";
            this._btnSelectSignature.UseVisualStyleBackColor = true;
            this._btnSelectSignature.Click += new System.EventHandler(this._btnSelectSignature_Click);
            // 
            // _btnSelectCommunication
            // 
            this._btnSelectCommunication.Image = global::PELTELOR.ElreVia.SecurityManager.UI.Resources.BitmapCertStoreOpen;
            resources.ApplyResources(this._btnSelectCommunication, "_btnSelectCommunication");
            this._btnSelectCommunication.Name = "_btnSelectCommunication";
            this._btnSelectCommunication.UseVisualStyleBackColor = true;
            this._btnSelectCommunication.Click += new System.EventHandler(this._btnSelectCommunication_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // CyberTabUser
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._grbSecurityLevel);
            this.Controls.Add(this._grbUserProfile);
            this.Name = "CyberTabUser";
            this._grbSecurityLevel.ResumeLayout(false);
            this._grbSecurityLevel.PerformLayout();
            this._grbUserProfile.ResumeLayout(false);
            this._grbUserProfile.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox _grbSecurityLevel;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.CheckBox _cbxProjectSignature;
        private System.Windows.Forms.CheckBox _cbxBootAppSignature;
        private System.Windows.Forms.CheckBox _cbxBootAppEncryption;
        private System.Windows.Forms.CheckBox _cbxProjectEncryption;
        private System.Windows.Forms.CheckBox _cbxCommEncryption;
        private System.Windows.Forms.GroupBox _grbUserProfile;
        private System.Windows.Forms.Button _btnDeleteProfile;
        private System.Windows.Forms.Panel _panelCommunication;
        private System.Windows.Forms.Button _btnAddProfile;
        private System.Windows.Forms.Panel _panelSignature;
        private System.Windows.Forms.ComboBox _cbUserProfile;
        private System.Windows.Forms.Button _btnSelectSignature;
        private System.Windows.Forms.Button _btnSelectCommunication;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ToolTip _tooltip;
        private System.Windows.Forms.Button _btnDeleteCommunication;
        private System.Windows.Forms.Button _btnDeleteSignature;
        private System.Windows.Forms.Button _btnDeleteEncryption;
        private System.Windows.Forms.Panel _panelEncryption;
        private System.Windows.Forms.Button _btnSelectEncryption;
        private System.Windows.Forms.Label label3;
    }
}
