/*
 * Shows a fixed-size dialog with the current OS version, runtime version, system directory,
 * machine name, user name and user domain, plus each environment variable as a name and value row.
 * The constructor calls InitializeComponent first because that creates the labels and list view it
 * then fills; layout and captions come from the form's resources.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;


namespace PELTELOR.ElreVia.IPM {
	public class OSInformationDialog : Form
	{
		private Button _closeButton;
		private GroupBox _environmentVariablesGroupBox;
		private ListView _environmentVariablesListView;
		private GroupBox _generalGroupBox;
		private ColumnHeader _header1;
		private ColumnHeader _header2;
		private Label _label1;
		private Label _label2;
		private Label _label3;
		private Label _label4;
		private Label _label5;
		private Label _label6;
		private Label _machineNameLabel;
		private Label _netVersionLabel;
		private Label _osVersionLabel;
		private Label _systemDirectoryLabel;
		private Label _userDomainNameLabel;
		private Label _userNameLabel;
		private System.ComponentModel.Container components;

		public OSInformationDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			_osVersionLabel.Text = Environment.OSVersion.ToString();
			_netVersionLabel.Text = Environment.Version.ToString();
			_systemDirectoryLabel.Text = Environment.SystemDirectory;
			_machineNameLabel.Text = Environment.MachineName;
			_userNameLabel.Text = Environment.UserName;
			_userDomainNameLabel.Text = Environment.UserDomainName;

			// Each entry becomes a two-column row; the list view sorts ascending, so rows end up
			// ordered by name.
			foreach (DictionaryEntry entry in Environment.GetEnvironmentVariables())
			{
				ListViewItem item = new ListViewItem(new string[] { entry.Key.ToString(), entry.Value.ToString() });
				_environmentVariablesListView.Items.Add(item);
			}
			// Width -1 sizes each column to its longest item, so this must follow the row
			// additions.
			_header1.Width = -1;
			_header2.Width = -1;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(OSInformationDialog));
			this._generalGroupBox = new System.Windows.Forms.GroupBox();
			this._userDomainNameLabel = new System.Windows.Forms.Label();
			this._userNameLabel = new System.Windows.Forms.Label();
			this._machineNameLabel = new System.Windows.Forms.Label();
			this._systemDirectoryLabel = new System.Windows.Forms.Label();
			this._netVersionLabel = new System.Windows.Forms.Label();
			this._osVersionLabel = new System.Windows.Forms.Label();
			this._label6 = new System.Windows.Forms.Label();
			this._label5 = new System.Windows.Forms.Label();
			this._label4 = new System.Windows.Forms.Label();
			this._label3 = new System.Windows.Forms.Label();
			this._label2 = new System.Windows.Forms.Label();
			this._label1 = new System.Windows.Forms.Label();
			this._environmentVariablesGroupBox = new System.Windows.Forms.GroupBox();
			this._environmentVariablesListView = new System.Windows.Forms.ListView();
			this._header1 = new System.Windows.Forms.ColumnHeader();
			this._header2 = new System.Windows.Forms.ColumnHeader();
			this._closeButton = new System.Windows.Forms.Button();
			this._generalGroupBox.SuspendLayout();
			this._environmentVariablesGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// _generalGroupBox
			// 
			this._generalGroupBox.AccessibleDescription = ((string)(resources.GetObject("_generalGroupBox.AccessibleDescription")));
			this._generalGroupBox.AccessibleName = ((string)(resources.GetObject("_generalGroupBox.AccessibleName")));
			this._generalGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("_generalGroupBox.Anchor")));
			this._generalGroupBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("_generalGroupBox.BackgroundImage")));
			this._generalGroupBox.Controls.AddRange(new System.Windows.Forms.Control[] {
            this._userDomainNameLabel,
            this._userNameLabel,
            this._machineNameLabel,
            this._systemDirectoryLabel,
            this._netVersionLabel,
            this._osVersionLabel,
            this._label6,
            this._label5,
            this._label4,
            this._label3,
            this._label2,
            this._label1});
			this._generalGroupBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("_generalGroupBox.Dock")));
			this._generalGroupBox.Enabled = ((bool)(resources.GetObject("_generalGroupBox.Enabled")));
			this._generalGroupBox.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this._generalGroupBox.Font = ((System.Drawing.Font)(resources.GetObject("_generalGroupBox.Font")));
			this._generalGroupBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("_generalGroupBox.ImeMode")));
			this._generalGroupBox.Location = ((System.Drawing.Point)(resources.GetObject("_generalGroupBox.Location")));
			this._generalGroupBox.Name = "_generalGroupBox";
			this._generalGroupBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("_generalGroupBox.RightToLeft")));
			this._generalGroupBox.Size = ((System.Drawing.Size)(resources.GetObject("_generalGroupBox.Size")));
			this._generalGroupBox.TabIndex = ((int)(resources.GetObject("_generalGroupBox.TabIndex")));
			this._generalGroupBox.TabStop = false;
			this._generalGroupBox.Text = resources.GetString("_generalGroupBox.Text");
			this._generalGroupBox.Visible = ((bool)(resources.GetObject("_generalGroupBox.Visible")));
			// 
			// _userDomainNameLabel
			// 
			this._userDomainNameLabel.AccessibleDescription = ((string)(resources.GetObject("_userDomainNameLabel.AccessibleDescription")));
			this._userDomainNameLabel.AccessibleName = ((string)(resources.GetObject("_userDomainNameLabel.AccessibleName")));
			this._userDomainNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("_userDomainNameLabel.Anchor")));
			this._userDomainNameLabel.AutoSize = ((bool)(resources.GetObject("_userDomainNameLabel.AutoSize")));
			this._userDomainNameLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("_userDomainNameLabel.Dock")));
			this._userDomainNameLabel.Enabled = ((bool)(resources.GetObject("_userDomainNameLabel.Enabled")));
			this._userDomainNameLabel.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this._userDomainNameLabel.Font = ((System.Drawing.Font)(resources.GetObject("_userDomainNameLabel.Font")));
			this._userDomainNameLabel.Image = ((System.Drawing.Image)(resources.GetObject("_userDomainNameLabel.Image")));
			this._userDomainNameLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("_userDomainNameLabel.ImageAlign")));
			this._userDomainNameLabel.ImageIndex = ((int)(resources.GetObject("_userDomainNameLabel.ImageIndex")));
			this._userDomainNameLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("_userDomainNameLabel.ImeMode")));
			this._userDomainNameLabel.Location = ((System.Drawing.Point)(resources.GetObject("_userDomainNameLabel.Location")));
			this._userDomainNameLabel.Name = "_userDomainNameLabel";
			this._userDomainNameLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("_userDomainNameLabel.RightToLeft")));
			this._userDomainNameLabel.Size = ((System.Drawing.Size)(resources.GetObject("_userDomainNameLabel.Size")));
			this._userDomainNameLabel.TabIndex = ((int)(resources.GetObject("_userDomainNameLabel.TabIndex")));
			this._userDomainNameLabel.Text = resources.GetString("_userDomainNameLabel.Text");
			this._userDomainNameLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("_userDomainNameLabel.TextAlign")));
			this._userDomainNameLabel.Visible = ((bool)(resources.GetObject("_userDomainNameLabel.Visible")));
			// 
			// _userNameLabel
			// 
			this._userNameLabel.AccessibleDescription = ((string)(resources.GetObject("_userNameLabel.AccessibleDescription")));
			this._userNameLabel.AccessibleName = ((string)(resources.GetObject("_userNameLabel.AccessibleName")));
			this._userNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("_userNameLabel.Anchor")));
			this._userNameLabel.AutoSize = ((bool)(resources.GetObject("_userNameLabel.AutoSize")));
			this._userNameLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("_userNameLabel.Dock")));
			this._userNameLabel.Enabled = ((bool)(resources.GetObject("_userNameLabel.Enabled")));
			this._userNameLabel.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this._userNameLabel.Font = ((System.Drawing.Font)(resources.GetObject("_userNameLabel.Font")));
			this._userNameLabel.Image = ((System.Drawing.Image)(resources.GetObject("_userNameLabel.Image")));
			this._userNameLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("_userNameLabel.ImageAlign")));
			this._userNameLabel.ImageIndex = ((int)(resources.GetObject("_userNameLabel.ImageIndex")));
			this._userNameLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("_userNameLabel.ImeMode")));
			this._userNameLabel.Location = ((System.Drawing.Point)(resources.GetObject("_userNameLabel.Location")));
			this._userNameLabel.Name = "_userNameLabel";
			this._userNameLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("_userNameLabel.RightToLeft")));
			this._userNameLabel.Size = ((System.Drawing.Size)(resources.GetObject("_userNameLabel.Size")));
			this._userNameLabel.TabIndex = ((int)(resources.GetObject("_userNameLabel.TabIndex")));
			this._userNameLabel.Text = resources.GetString("_userNameLabel.Text");
			this._userNameLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("_userNameLabel.TextAlign")));
			this._userNameLabel.Visible = ((bool)(resources.GetObject("_userNameLabel.Visible")));
			// 
			// _machineNameLabel
			// 
			this._machineNameLabel.AccessibleDescription = ((string)(resources.GetObject("_machineNameLabel.AccessibleDescription")));
			this._machineNameLabel.AccessibleName = ((string)(resources.GetObject("_machineNameLabel.AccessibleName")));
			this._machineNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("_machineNameLabel.Anchor")));
			this._machineNameLabel.AutoSize = ((bool)(resources.GetObject("_machineNameLabel.AutoSize")));
			this._machineNameLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("_machineNameLabel.Dock")));
			this._machineNameLabel.Enabled = ((bool)(resources.GetObject("_machineNameLabel.Enabled")));
			this._machineNameLabel.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this._machineNameLabel.Font = ((System.Drawing.Font)(resources.GetObject("_machineNameLabel.Font")));
			this._machineNameLabel.Image = ((System.Drawing.Image)(resources.GetObject("_machineNameLabel.Image")));
			this._machineNameLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("_machineNameLabel.ImageAlign")));
			this._machineNameLabel.ImageIndex = ((int)(resources.GetObject("_machineNameLabel.ImageIndex")));
			this._machineNameLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("_machineNameLabel.ImeMode")));
			this._machineNameLabel.Location = ((System.Drawing.Point)(resources.GetObject("_machineNameLabel.Location")));
			this._machineNameLabel.Name = "_machineNameLabel";
			this._machineNameLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("_machineNameLabel.RightToLeft")));
			this._machineNameLabel.Size = ((System.Drawing.Size)(resources.GetObject("_machineNameLabel.Size")));
			this._machineNameLabel.TabIndex = ((int)(resources.GetObject("_machineNameLabel.TabIndex")));
			this._machineNameLabel.Text = resources.GetString("_machineNameLabel.Text");
			this._machineNameLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("_machineNameLabel.TextAlign")));
			this._machineNameLabel.Visible = ((bool)(resources.GetObject("_machineNameLabel.Visible")));
			// 
			// _systemDirectoryLabel
			// 
			this._systemDirectoryLabel.AccessibleDescription = ((string)(resources.GetObject("_systemDirectoryLabel.AccessibleDescription")));
			this._systemDirectoryLabel.AccessibleName = ((string)(resources.GetObject("_systemDirectoryLabel.AccessibleName")));
			this._systemDirectoryLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("_systemDirectoryLabel.Anchor")));
			this._systemDirectoryLabel.AutoSize = ((bool)(resources.GetObject("_systemDirectoryLabel.AutoSize")));
			this._systemDirectoryLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("_systemDirectoryLabel.Dock")));
			this._systemDirectoryLabel.Enabled = ((bool)(resources.GetObject("_systemDirectoryLabel.Enabled")));
			this._systemDirectoryLabel.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this._systemDirectoryLabel.Font = ((System.Drawing.Font)(resources.GetObject("_systemDirectoryLabel.Font")));
			this._systemDirectoryLabel.Image = ((System.Drawing.Image)(resources.GetObject("_systemDirectoryLabel.Image")));
			this._systemDirectoryLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("_systemDirectoryLabel.ImageAlign")));
			this._systemDirectoryLabel.ImageIndex = ((int)(resources.GetObject("_systemDirectoryLabel.ImageIndex")));
			this._systemDirectoryLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("_systemDirectoryLabel.ImeMode")));
			this._systemDirectoryLabel.Location = ((System.Drawing.Point)(resources.GetObject("_systemDirectoryLabel.Location")));
			this._systemDirectoryLabel.Name = "_systemDirectoryLabel";
			this._systemDirectoryLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("_systemDirectoryLabel.RightToLeft")));
			this._systemDirectoryLabel.Size = ((System.Drawing.Size)(resources.GetObject("_systemDirectoryLabel.Size")));
			this._systemDirectoryLabel.TabIndex = ((int)(resources.GetObject("_systemDirectoryLabel.TabIndex")));
			this._systemDirectoryLabel.Text = resources.GetString("_systemDirectoryLabel.Text");
			this._systemDirectoryLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("_systemDirectoryLabel.TextAlign")));
			this._systemDirectoryLabel.Visible = ((bool)(resources.GetObject("_systemDirectoryLabel.Visible")));
			// 
			// _netVersionLabel
			// 
			this._netVersionLabel.AccessibleDescription = ((string)(resources.GetObject("_netVersionLabel.AccessibleDescription")));
			this._netVersionLabel.AccessibleName = ((string)(resources.GetObject("_netVersionLabel.AccessibleName")));
			this._netVersionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("_netVersionLabel.Anchor")));
			this._netVersionLabel.AutoSize = ((bool)(resources.GetObject("_netVersionLabel.AutoSize")));
			this._netVersionLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("_netVersionLabel.Dock")));
			this._netVersionLabel.Enabled = ((bool)(resources.GetObject("_netVersionLabel.Enabled")));
			this._netVersionLabel.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this._netVersionLabel.Font = ((System.Drawing.Font)(resources.GetObject("_netVersionLabel.Font")));
			this._netVersionLabel.Image = ((System.Drawing.Image)(resources.GetObject("_netVersionLabel.Image")));
			this._netVersionLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("_netVersionLabel.ImageAlign")));
			this._netVersionLabel.ImageIndex = ((int)(resources.GetObject("_netVersionLabel.ImageIndex")));
			this._netVersionLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("_netVersionLabel.ImeMode")));
			this._netVersionLabel.Location = ((System.Drawing.Point)(resources.GetObject("_netVersionLabel.Location")));
			this._netVersionLabel.Name = "_netVersionLabel";
			this._netVersionLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("_netVersionLabel.RightToLeft")));
			this._netVersionLabel.Size = ((System.Drawing.Size)(resources.GetObject("_netVersionLabel.Size")));
			this._netVersionLabel.TabIndex = ((int)(resources.GetObject("_netVersionLabel.TabIndex")));
			this._netVersionLabel.Text = resources.GetString("_netVersionLabel.Text");
			this._netVersionLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("_netVersionLabel.TextAlign")));
			this._netVersionLabel.Visible = ((bool)(resources.GetObject("_netVersionLabel.Visible")));
			// 
			// _osVersionLabel
			// 
			this._osVersionLabel.AccessibleDescription = ((string)(resources.GetObject("_osVersionLabel.AccessibleDescription")));
			this._osVersionLabel.AccessibleName = ((string)(resources.GetObject("_osVersionLabel.AccessibleName")));
			this._osVersionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("_osVersionLabel.Anchor")));
			this._osVersionLabel.AutoSize = ((bool)(resources.GetObject("_osVersionLabel.AutoSize")));
			this._osVersionLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("_osVersionLabel.Dock")));
			this._osVersionLabel.Enabled = ((bool)(resources.GetObject("_osVersionLabel.Enabled")));
			this._osVersionLabel.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this._osVersionLabel.Font = ((System.Drawing.Font)(resources.GetObject("_osVersionLabel.Font")));
			this._osVersionLabel.Image = ((System.Drawing.Image)(resources.GetObject("_osVersionLabel.Image")));
			this._osVersionLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("_osVersionLabel.ImageAlign")));
			this._osVersionLabel.ImageIndex = ((int)(resources.GetObject("_osVersionLabel.ImageIndex")));
			this._osVersionLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("_osVersionLabel.ImeMode")));
			this._osVersionLabel.Location = ((System.Drawing.Point)(resources.GetObject("_osVersionLabel.Location")));
			this._osVersionLabel.Name = "_osVersionLabel";
			this._osVersionLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("_osVersionLabel.RightToLeft")));
			this._osVersionLabel.Size = ((System.Drawing.Size)(resources.GetObject("_osVersionLabel.Size")));
			this._osVersionLabel.TabIndex = ((int)(resources.GetObject("_osVersionLabel.TabIndex")));
			this._osVersionLabel.Text = resources.GetString("_osVersionLabel.Text");
			this._osVersionLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("_osVersionLabel.TextAlign")));
			this._osVersionLabel.Visible = ((bool)(resources.GetObject("_osVersionLabel.Visible")));
			// 
			// _label6
			// 
			this._label6.AccessibleDescription = ((string)(resources.GetObject("_label6.AccessibleDescription")));
			this._label6.AccessibleName = ((string)(resources.GetObject("_label6.AccessibleName")));
			this._label6.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("_label6.Anchor")));
			this._label6.AutoSize = ((bool)(resources.GetObject("_label6.AutoSize")));
			this._label6.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("_label6.Dock")));
			this._label6.Enabled = ((bool)(resources.GetObject("_label6.Enabled")));
			this._label6.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this._label6.Font = ((System.Drawing.Font)(resources.GetObject("_label6.Font")));
			this._label6.Image = ((System.Drawing.Image)(resources.GetObject("_label6.Image")));
			this._label6.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("_label6.ImageAlign")));
			this._label6.ImageIndex = ((int)(resources.GetObject("_label6.ImageIndex")));
			this._label6.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("_label6.ImeMode")));
			this._label6.Location = ((System.Drawing.Point)(resources.GetObject("_label6.Location")));
			this._label6.Name = "_label6";
			this._label6.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("_label6.RightToLeft")));
			this._label6.Size = ((System.Drawing.Size)(resources.GetObject("_label6.Size")));
			this._label6.TabIndex = ((int)(resources.GetObject("_label6.TabIndex")));
			this._label6.Text = resources.GetString("_label6.Text");
			this._label6.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("_label6.TextAlign")));
			this._label6.Visible = ((bool)(resources.GetObject("_label6.Visible")));
			// 
			// _label5
			// 
			this._label5.AccessibleDescription = ((string)(resources.GetObject("_label5.AccessibleDescription")));
			this._label5.AccessibleName = ((string)(resources.GetObject("_label5.AccessibleName")));
			this._label5.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("_label5.Anchor")));
			this._label5.AutoSize = ((bool)(resources.GetObject("_label5.AutoSize")));
			this._label5.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("_label5.Dock")));
			this._label5.Enabled = ((bool)(resources.GetObject("_label5.Enabled")));
			this._label5.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this._label5.Font = ((System.Drawing.Font)(resources.GetObject("_label5.Font")));
			this._label5.Image = ((System.Drawing.Image)(resources.GetObject("_label5.Image")));
			this._label5.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("_label5.ImageAlign")));
			this._label5.ImageIndex = ((int)(resources.GetObject("_label5.ImageIndex")));
			this._label5.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("_label5.ImeMode")));
			this._label5.Location = ((System.Drawing.Point)(resources.GetObject("_label5.Location")));
			this._label5.Name = "_label5";
			this._label5.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("_label5.RightToLeft")));
			this._label5.Size = ((System.Drawing.Size)(resources.GetObject("_label5.Size")));
			this._label5.TabIndex = ((int)(resources.GetObject("_label5.TabIndex")));
			this._label5.Text = resources.GetString("_label5.Text");
			this._label5.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("_label5.TextAlign")));
			this._label5.Visible = ((bool)(resources.GetObject("_label5.Visible")));
			// 
			// _label4
			// 
			this._label4.AccessibleDescription = ((string)(resources.GetObject("_label4.AccessibleDescription")));
			this._label4.AccessibleName = ((string)(resources.GetObject("_label4.AccessibleName")));
			this._label4.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("_label4.Anchor")));
			this._label4.AutoSize = ((bool)(resources.GetObject("_label4.AutoSize")));
			this._label4.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("_label4.Dock")));
			this._label4.Enabled = ((bool)(resources.GetObject("_label4.Enabled")));
			this._label4.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this._label4.Font = ((System.Drawing.Font)(resources.GetObject("_label4.Font")));
			this._label4.Image = ((System.Drawing.Image)(resources.GetObject("_label4.Image")));
			this._label4.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("_label4.ImageAlign")));
			this._label4.ImageIndex = ((int)(resources.GetObject("_label4.ImageIndex")));
			this._label4.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("_label4.ImeMode")));
			this._label4.Location = ((System.Drawing.Point)(resources.GetObject("_label4.Location")));
			this._label4.Name = "_label4";
			this._label4.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("_label4.RightToLeft")));
			this._label4.Size = ((System.Drawing.Size)(resources.GetObject("_label4.Size")));
			this._label4.TabIndex = ((int)(resources.GetObject("_label4.TabIndex")));
			this._label4.Text = resources.GetString("_label4.Text");
			this._label4.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("_label4.TextAlign")));
			this._label4.Visible = ((bool)(resources.GetObject("_label4.Visible")));
			// 
			// _label3
			// 
			this._label3.AccessibleDescription = ((string)(resources.GetObject("_label3.AccessibleDescription")));
			this._label3.AccessibleName = ((string)(resources.GetObject("_label3.AccessibleName")));
			this._label3.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("_label3.Anchor")));
			this._label3.AutoSize = ((bool)(resources.GetObject("_label3.AutoSize")));
			this._label3.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("_label3.Dock")));
			this._label3.Enabled = ((bool)(resources.GetObject("_label3.Enabled")));
			this._label3.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this._label3.Font = ((System.Drawing.Font)(resources.GetObject("_label3.Font")));
			this._label3.Image = ((System.Drawing.Image)(resources.GetObject("_label3.Image")));
			this._label3.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("_label3.ImageAlign")));
			this._label3.ImageIndex = ((int)(resources.GetObject("_label3.ImageIndex")));
			this._label3.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("_label3.ImeMode")));
			this._label3.Location = ((System.Drawing.Point)(resources.GetObject("_label3.Location")));
			this._label3.Name = "_label3";
			this._label3.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("_label3.RightToLeft")));
			this._label3.Size = ((System.Drawing.Size)(resources.GetObject("_label3.Size")));
			this._label3.TabIndex = ((int)(resources.GetObject("_label3.TabIndex")));
			this._label3.Text = resources.GetString("_label3.Text");
			this._label3.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("_label3.TextAlign")));
			this._label3.Visible = ((bool)(resources.GetObject("_label3.Visible")));
			// 
			// _label2
			// 
			this._label2.AccessibleDescription = ((string)(resources.GetObject("_label2.AccessibleDescription")));
			this._label2.AccessibleName = ((string)(resources.GetObject("_label2.AccessibleName")));
			this._label2.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("_label2.Anchor")));
			this._label2.AutoSize = ((bool)(resources.GetObject("_label2.AutoSize")));
			this._label2.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("_label2.Dock")));
			this._label2.Enabled = ((bool)(resources.GetObject("_label2.Enabled")));
			this._label2.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this._label2.Font = ((System.Drawing.Font)(resources.GetObject("_label2.Font")));
			this._label2.Image = ((System.Drawing.Image)(resources.GetObject("_label2.Image")));
			this._label2.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("_label2.ImageAlign")));
			this._label2.ImageIndex = ((int)(resources.GetObject("_label2.ImageIndex")));
			this._label2.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("_label2.ImeMode")));
			this._label2.Location = ((System.Drawing.Point)(resources.GetObject("_label2.Location")));
			this._label2.Name = "_label2";
			this._label2.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("_label2.RightToLeft")));
			this._label2.Size = ((System.Drawing.Size)(resources.GetObject("_label2.Size")));
			this._label2.TabIndex = ((int)(resources.GetObject("_label2.TabIndex")));
			this._label2.Text = resources.GetString("_label2.Text");
			this._label2.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("_label2.TextAlign")));
			this._label2.Visible = ((bool)(resources.GetObject("_label2.Visible")));
			// 
			// _label1
			// 
			this._label1.AccessibleDescription = ((string)(resources.GetObject("_label1.AccessibleDescription")));
			this._label1.AccessibleName = ((string)(resources.GetObject("_label1.AccessibleName")));
			this._label1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("_label1.Anchor")));
			this._label1.AutoSize = ((bool)(resources.GetObject("_label1.AutoSize")));
			this._label1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("_label1.Dock")));
			this._label1.Enabled = ((bool)(resources.GetObject("_label1.Enabled")));
			this._label1.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this._label1.Font = ((System.Drawing.Font)(resources.GetObject("_label1.Font")));
			this._label1.Image = ((System.Drawing.Image)(resources.GetObject("_label1.Image")));
			this._label1.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("_label1.ImageAlign")));
			this._label1.ImageIndex = ((int)(resources.GetObject("_label1.ImageIndex")));
			this._label1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("_label1.ImeMode")));
			this._label1.Location = ((System.Drawing.Point)(resources.GetObject("_label1.Location")));
			this._label1.Name = "_label1";
			this._label1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("_label1.RightToLeft")));
			this._label1.Size = ((System.Drawing.Size)(resources.GetObject("_label1.Size")));
			this._label1.TabIndex = ((int)(resources.GetObject("_label1.TabIndex")));
			this._label1.Text = resources.GetString("_label1.Text");
			this._label1.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("_label1.TextAlign")));
			this._label1.Visible = ((bool)(resources.GetObject("_label1.Visible")));
			// 
			// _environmentVariablesGroupBox
			// 
			this._environmentVariablesGroupBox.AccessibleDescription = ((string)(resources.GetObject("_environmentVariablesGroupBox.AccessibleDescription")));
			this._environmentVariablesGroupBox.AccessibleName = ((string)(resources.GetObject("_environmentVariablesGroupBox.AccessibleName")));
			this._environmentVariablesGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("_environmentVariablesGroupBox.Anchor")));
			this._environmentVariablesGroupBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("_environmentVariablesGroupBox.BackgroundImage")));
			this._environmentVariablesGroupBox.Controls.AddRange(new System.Windows.Forms.Control[] {
            this._environmentVariablesListView});
			this._environmentVariablesGroupBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("_environmentVariablesGroupBox.Dock")));
			this._environmentVariablesGroupBox.Enabled = ((bool)(resources.GetObject("_environmentVariablesGroupBox.Enabled")));
			this._environmentVariablesGroupBox.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this._environmentVariablesGroupBox.Font = ((System.Drawing.Font)(resources.GetObject("_environmentVariablesGroupBox.Font")));
			this._environmentVariablesGroupBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("_environmentVariablesGroupBox.ImeMode")));
			this._environmentVariablesGroupBox.Location = ((System.Drawing.Point)(resources.GetObject("_environmentVariablesGroupBox.Location")));
			this._environmentVariablesGroupBox.Name = "_environmentVariablesGroupBox";
			this._environmentVariablesGroupBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("_environmentVariablesGroupBox.RightToLeft")));
			this._environmentVariablesGroupBox.Size = ((System.Drawing.Size)(resources.GetObject("_environmentVariablesGroupBox.Size")));
			this._environmentVariablesGroupBox.TabIndex = ((int)(resources.GetObject("_environmentVariablesGroupBox.TabIndex")));
			this._environmentVariablesGroupBox.TabStop = false;
			this._environmentVariablesGroupBox.Text = resources.GetString("_environmentVariablesGroupBox.Text");
			this._environmentVariablesGroupBox.Visible = ((bool)(resources.GetObject("_environmentVariablesGroupBox.Visible")));
			// 
			// _environmentVariablesListView
			// 
			this._environmentVariablesListView.AccessibleDescription = ((string)(resources.GetObject("_environmentVariablesListView.AccessibleDescription")));
			this._environmentVariablesListView.AccessibleName = ((string)(resources.GetObject("_environmentVariablesListView.AccessibleName")));
			this._environmentVariablesListView.Alignment = ((System.Windows.Forms.ListViewAlignment)(resources.GetObject("_environmentVariablesListView.Alignment")));
			this._environmentVariablesListView.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("_environmentVariablesListView.Anchor")));
			this._environmentVariablesListView.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("_environmentVariablesListView.BackgroundImage")));
			this._environmentVariablesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._header1,
            this._header2});
			this._environmentVariablesListView.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("_environmentVariablesListView.Dock")));
			this._environmentVariablesListView.Enabled = ((bool)(resources.GetObject("_environmentVariablesListView.Enabled")));
			this._environmentVariablesListView.Font = ((System.Drawing.Font)(resources.GetObject("_environmentVariablesListView.Font")));
			this._environmentVariablesListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._environmentVariablesListView.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("_environmentVariablesListView.ImeMode")));
			this._environmentVariablesListView.LabelWrap = ((bool)(resources.GetObject("_environmentVariablesListView.LabelWrap")));
			this._environmentVariablesListView.Location = ((System.Drawing.Point)(resources.GetObject("_environmentVariablesListView.Location")));
			this._environmentVariablesListView.Name = "_environmentVariablesListView";
			this._environmentVariablesListView.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("_environmentVariablesListView.RightToLeft")));
			this._environmentVariablesListView.Size = ((System.Drawing.Size)(resources.GetObject("_environmentVariablesListView.Size")));
			this._environmentVariablesListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this._environmentVariablesListView.TabIndex = ((int)(resources.GetObject("_environmentVariablesListView.TabIndex")));
			this._environmentVariablesListView.Text = resources.GetString("_environmentVariablesListView.Text");
			this._environmentVariablesListView.View = System.Windows.Forms.View.Details;
			this._environmentVariablesListView.Visible = ((bool)(resources.GetObject("_environmentVariablesListView.Visible")));
			// 
			// _header1
			// 
			this._header1.Text = resources.GetString("_header1.Text");
			this._header1.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("_header1.TextAlign")));
			this._header1.Width = ((int)(resources.GetObject("_header1.Width")));
			// 
			// _header2
			// 
			this._header2.Text = resources.GetString("_header2.Text");
			this._header2.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("_header2.TextAlign")));
			this._header2.Width = ((int)(resources.GetObject("_header2.Width")));
			// 
			// _closeButton
			// 
			this._closeButton.AccessibleDescription = ((string)(resources.GetObject("_closeButton.AccessibleDescription")));
			this._closeButton.AccessibleName = ((string)(resources.GetObject("_closeButton.AccessibleName")));
			this._closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("_closeButton.Anchor")));
			this._closeButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("_closeButton.BackgroundImage")));
			this._closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._closeButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("_closeButton.Dock")));
			this._closeButton.Enabled = ((bool)(resources.GetObject("_closeButton.Enabled")));
			this._closeButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("_closeButton.FlatStyle")));
			this._closeButton.Font = ((System.Drawing.Font)(resources.GetObject("_closeButton.Font")));
			this._closeButton.Image = ((System.Drawing.Image)(resources.GetObject("_closeButton.Image")));
			this._closeButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("_closeButton.ImageAlign")));
			this._closeButton.ImageIndex = ((int)(resources.GetObject("_closeButton.ImageIndex")));
			this._closeButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("_closeButton.ImeMode")));
			this._closeButton.Location = ((System.Drawing.Point)(resources.GetObject("_closeButton.Location")));
			this._closeButton.Name = "_closeButton";
			this._closeButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("_closeButton.RightToLeft")));
			this._closeButton.Size = ((System.Drawing.Size)(resources.GetObject("_closeButton.Size")));
			this._closeButton.TabIndex = ((int)(resources.GetObject("_closeButton.TabIndex")));
			this._closeButton.Text = resources.GetString("_closeButton.Text");
			this._closeButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("_closeButton.TextAlign")));
			this._closeButton.Visible = ((bool)(resources.GetObject("_closeButton.Visible")));
			// 
			// OSInformationDialog
			// 
			this.AcceptButton = this._closeButton;
			this.AccessibleDescription = ((string)(resources.GetObject("$this.AccessibleDescription")));
			this.AccessibleName = ((string)(resources.GetObject("$this.AccessibleName")));
			this.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("$this.Anchor")));
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.CancelButton = this._closeButton;
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this._closeButton,
            this._environmentVariablesGroupBox,
            this._generalGroupBox});
			this.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("$this.Dock")));
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.KeyPreview = true;
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximizeBox = false;
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimizeBox = false;
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "OSInformationDialog";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.ShowInTaskbar = false;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.Visible = ((bool)(resources.GetObject("$this.Visible")));
			this._generalGroupBox.ResumeLayout(false);
			this._environmentVariablesGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}

	}
}
