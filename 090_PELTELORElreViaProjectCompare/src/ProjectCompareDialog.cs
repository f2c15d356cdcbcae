/*
 * Collects what a project comparison runs against: either a project file on disk or a folder on a
 * source control server, plus three ignore options. OnLoad fills the controls from OptionsHelper
 * and the current source control settings. The two radio buttons drive UpdateControlStates so only
 * the chosen group is editable. The OK handler checks the chosen source; after every failed check
 * it sets DialogResult to None so the form stays open, and only when all checks pass does it write
 * the choices back to OptionsHelper for callers to read through the internal properties.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Globalization;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.SourceControl;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProjectCompare
{
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_project_compare.htm")]
	[AssociatedOnlineHelpTopic("core.FileCommands.File.chm::/project_compare.htm")]
	public class ProjectCompareDialog : Form
	{
		public ProjectCompareDialog()
		{
			InitializeComponent();
		}

		internal bool ProjectOnDisk
		{
			get { return _projectOnDiskRadioButton.Checked; }
		}

		internal string FileLocation
		{
			get { return _projectOnDiskTextBox.Text; }
		}

		internal string SCHost
		{
			get { return _hostTextBox.Text; }
		}

		internal int SCPort
		{
			// Parses with the current culture. After a confirmed close this succeeds, because the
			// OK handler has rejected text for which TryParse gives 0; for example, "8080" returns
			// 8080.
			get { return int.Parse(_portTextBox.Text); }
		}

		internal string SCLocation
		{
			get { return _locationTextBox.Text; }
		}

		internal bool IgnoreWhitespace
		{
			get { return _ignoreWhitespaceCheckBox.Checked; }
		}

		internal bool IgnoreComments
		{
			get { return _ignoreCommentsCheckBox.Checked; }
		}

		internal bool IgnoreProperties
		{
			get { return _ignorePropertiesCheckBox.Checked; }
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Runs first because setting Checked below raises CheckedChanged only when the value
			// actually changes, so without this call the enabled states could keep their designer
			// defaults.
			UpdateControlStates();

			_projectOnDiskRadioButton.Checked = OptionsHelper.ProjectOnDisk;
			_projectInSourceControlRadioButton.Checked = !OptionsHelper.ProjectOnDisk;

			_projectOnDiskTextBox.Text = OptionsHelper.FileLocation;
			// An empty stored path falls back to the primary project's path.
			if (String.IsNullOrEmpty(_projectOnDiskTextBox.Text))
				_projectOnDiskTextBox.Text = APEnvironment.Engine.Projects.PrimaryProject.Path;

			ISourceControl sc = APEnvironment.SourceControlOrNull;
			if (sc != null)
			{
				_hostTextBox.Text = sc.Host;
				// The port is formatted with the invariant culture, so a value like 8080 appears
				// without group separators.
				_portTextBox.Text = sc.Port.ToString(CultureInfo.InvariantCulture);
				_locationTextBox.Text = sc.Location;
			}
			else
			{
				// Without source control, disk mode is forced and the other radio is disabled, so
				// the user cannot switch to it and the host, port and location boxes stay empty.
				_projectOnDiskRadioButton.Checked = true;
				_projectInSourceControlRadioButton.Enabled = false;
			}

			_ignoreWhitespaceCheckBox.Checked = OptionsHelper.IgnoreWhitespace;
			_ignoreCommentsCheckBox.Checked = OptionsHelper.IgnoreComments;
			_ignorePropertiesCheckBox.Checked = OptionsHelper.IgnoreProperties;
		}

		private void UpdateControlStates()
		{
			// Each control's Enabled state follows the radio that owns it, so exactly one group is
			// editable.
			_projectOnDiskTextBox.Enabled = _projectOnDiskRadioButton.Checked;
			_projectOnDiskButton.Enabled = _projectOnDiskRadioButton.Checked;

			_hostLabel.Enabled = _projectInSourceControlRadioButton.Checked;
			_portLabel.Enabled = _projectInSourceControlRadioButton.Checked;
			_locationLabel.Enabled = _projectInSourceControlRadioButton.Checked;
			_hostTextBox.Enabled = _projectInSourceControlRadioButton.Checked;
			_portTextBox.Enabled = _projectInSourceControlRadioButton.Checked;
			_locationTextBox.Enabled = _projectInSourceControlRadioButton.Checked;
			_locationButton.Enabled = _projectInSourceControlRadioButton.Checked;
		}

		private void _projectOnDiskRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		private void _projectInSourceControlRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		private void _projectOnDiskButton_Click(object sender, EventArgs e)
		{
			// FileInfo throws on text it cannot treat as a path, such as an empty string; the
			// empty catch then leaves the file dialog's previous FileName.
			try { _selectProjectOnDiskDialog.FileName = new System.IO.FileInfo(_projectOnDiskTextBox.Text).FullName; }
			catch { }
			if (_selectProjectOnDiskDialog.ShowDialog(this) == DialogResult.OK)
				_projectOnDiskTextBox.Text = _selectProjectOnDiskDialog.FileName;
		}

		private void _locationButton_Click(object sender, EventArgs e)
		{
			// The button is enabled only in source control mode, which OnLoad disables when no
			// source control is present; Debug.Assert fires only in debug builds.
			ISourceControl3 sc = APEnvironment.SourceControlOrNull;
			Debug.Assert(sc != null);

			int port;
			// Non-numeric text leaves port at 0, and that value is passed on unchanged.
			Int32.TryParse(_portTextBox.Text, out port);

			string location = sc.SelectLocation(this, _hostTextBox.Text.Trim(), port, _locationTextBox.Text.Trim());
			// A null result leaves the typed location as it is.
			if (location != null)
				_locationTextBox.Text = location;
		}

		private void _okButton_Click(object sender, EventArgs e)
		{
			// The OK button's DialogResult would close the form, so each failed check sets None
			// and returns before the options are saved.
			if (_projectOnDiskRadioButton.Checked)
			{
				if (_projectOnDiskTextBox.Text.Trim().Length == 0)
				{
					APEnvironment.Engine.MessageService.Error(Properties.Resources.ProjectLocationRequired);
					_projectOnDiskTextBox.Focus();
					this.DialogResult = DialogResult.None;
					return;
				}

				bool exists = false;
				// Any exception during the check counts as a missing file.
				try { exists = AuthFile.Exists(_projectOnDiskTextBox.Text); }
				catch { }
				if (!exists)
				{
					APEnvironment.Engine.MessageService.Error(String.Format(Properties.Resources.ProjectDoesNotExist, _projectOnDiskTextBox.Text));
					_projectOnDiskTextBox.Focus();
					this.DialogResult = DialogResult.None;
					return;
				}
			}
			else
			{
				if (_hostTextBox.Text.Trim().Length == 0)
				{
					APEnvironment.Engine.MessageService.Error(Properties.Resources.HostRequired);
					_hostTextBox.Focus();
					this.DialogResult = DialogResult.None;
					return;
				}

				if (_portTextBox.Text.Trim().Length == 0)
				{
					APEnvironment.Engine.MessageService.Error(Properties.Resources.PortRequired);
					_portTextBox.Focus();
					this.DialogResult = DialogResult.None;
					return;
				}
				
				int port;
				Int32.TryParse(_portTextBox.Text, out port);

				// Both "abc" and "0" end here with port 0.
				if (port == 0)
				{
					APEnvironment.Engine.MessageService.Error(System.String.Format(Properties.Resources.PortInvalid, _portTextBox.Text));
					_portTextBox.Focus();
					this.DialogResult = DialogResult.None;
					return;
				}
				
				if (_locationTextBox.Text.Trim().Length == 0)
				{
					APEnvironment.Engine.MessageService.Error(Properties.Resources.SCLocationRequired);
					_locationTextBox.Focus();
					this.DialogResult = DialogResult.None;
					return;
				}

				try
				{
					// The finally block restores the cursor on every exit, including the early
					// return below.
					Cursor = Cursors.WaitCursor;
					string host = _hostTextBox.Text.Trim();
					string location = _locationTextBox.Text.Trim();
					if (!APEnvironment.SourceControlOrNull.DoesFolderContainProject(host, port, location))
					{
						APEnvironment.Engine.MessageService.Error(String.Format(Properties.Resources.SCLocationDoesNotExist, _locationTextBox.Text));
						_locationTextBox.Focus();
						this.DialogResult = DialogResult.None;
						return;
					}

				}
				catch (Exception ex)
				{
					// Any failure while querying the server is shown as a message and keeps the
					// dialog open.
					APEnvironment.Engine.MessageService.Error(ex.Message);
					_locationTextBox.Focus();
					this.DialogResult = DialogResult.None;
					return;
				}
				finally
				{
					Cursor = Cursors.Default;
				}
			}

			// FileLocation is stored only in disk mode, so a source control run keeps the last
			// disk path; host, port and location are not stored here.
			OptionsHelper.ProjectOnDisk = _projectOnDiskRadioButton.Checked;
			if (_projectOnDiskRadioButton.Checked)
				OptionsHelper.FileLocation = _projectOnDiskTextBox.Text;
			OptionsHelper.IgnoreWhitespace = _ignoreWhitespaceCheckBox.Checked;
			OptionsHelper.IgnoreComments = _ignoreCommentsCheckBox.Checked;
			OptionsHelper.IgnoreProperties = _ignorePropertiesCheckBox.Checked;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Vom Designer generierter Code

		/// <summary>
		/// Creates the controls and wires their handlers; texts and layout come from the form's
		/// resources. OK and Cancel are also the Enter and Escape buttons.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProjectCompareDialog));
			this._locationButton = new System.Windows.Forms.Button();
			this._locationLabel = new System.Windows.Forms.Label();
			this._portLabel = new System.Windows.Forms.Label();
			this._hostLabel = new System.Windows.Forms.Label();
			this._locationTextBox = new System.Windows.Forms.TextBox();
			this._portTextBox = new System.Windows.Forms.TextBox();
			this._hostTextBox = new System.Windows.Forms.TextBox();
			this._projectInSourceControlRadioButton = new System.Windows.Forms.RadioButton();
			this._projectOnDiskButton = new System.Windows.Forms.Button();
			this._projectOnDiskTextBox = new System.Windows.Forms.TextBox();
			this._projectOnDiskRadioButton = new System.Windows.Forms.RadioButton();
			this._ignorePropertiesCheckBox = new System.Windows.Forms.CheckBox();
			this._ignoreCommentsCheckBox = new System.Windows.Forms.CheckBox();
			this._ignoreWhitespaceCheckBox = new System.Windows.Forms.CheckBox();
			this._cancelButton = new System.Windows.Forms.Button();
			this._okButton = new System.Windows.Forms.Button();
			this._selectProjectOnDiskDialog = new System.Windows.Forms.OpenFileDialog();
			System.Windows.Forms.GroupBox groupBox1 = new GroupBox();
			System.Windows.Forms.GroupBox groupBox2 = new GroupBox();
			groupBox1.SuspendLayout();
			groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			resources.ApplyResources(groupBox1, "groupBox1");
			groupBox1.Controls.Add(this._locationButton);
			groupBox1.Controls.Add(this._locationLabel);
			groupBox1.Controls.Add(this._portLabel);
			groupBox1.Controls.Add(this._hostLabel);
			groupBox1.Controls.Add(this._locationTextBox);
			groupBox1.Controls.Add(this._portTextBox);
			groupBox1.Controls.Add(this._hostTextBox);
			groupBox1.Controls.Add(this._projectInSourceControlRadioButton);
			groupBox1.Controls.Add(this._projectOnDiskButton);
			groupBox1.Controls.Add(this._projectOnDiskTextBox);
			groupBox1.Controls.Add(this._projectOnDiskRadioButton);
			groupBox1.Name = "groupBox1";
			groupBox1.TabStop = false;
			// 
			// _locationButton
			// 
			resources.ApplyResources(this._locationButton, "_locationButton");
			this._locationButton.Name = "_locationButton";
			this._locationButton.UseVisualStyleBackColor = true;
			this._locationButton.Click += new System.EventHandler(this._locationButton_Click);
			// 
			// _locationLabel
			// 
			resources.ApplyResources(this._locationLabel, "_locationLabel");
			this._locationLabel.Name = "_locationLabel";
			// 
			// _portLabel
			// 
			resources.ApplyResources(this._portLabel, "_portLabel");
			this._portLabel.Name = "_portLabel";
			// 
			// _hostLabel
			// 
			resources.ApplyResources(this._hostLabel, "_hostLabel");
			this._hostLabel.Name = "_hostLabel";
			// 
			// _locationTextBox
			// 
			resources.ApplyResources(this._locationTextBox, "_locationTextBox");
			this._locationTextBox.Name = "_locationTextBox";
			// 
			// _portTextBox
			// 
			resources.ApplyResources(this._portTextBox, "_portTextBox");
			this._portTextBox.Name = "_portTextBox";
			// 
			// _hostTextBox
			// 
			resources.ApplyResources(this._hostTextBox, "_hostTextBox");
			this._hostTextBox.Name = "_hostTextBox";
			// 
			// _projectInSourceControlRadioButton
			// 
			resources.ApplyResources(this._projectInSourceControlRadioButton, "_projectInSourceControlRadioButton");
			this._projectInSourceControlRadioButton.Name = "_projectInSourceControlRadioButton";
			this._projectInSourceControlRadioButton.TabStop = true;
			this._projectInSourceControlRadioButton.UseVisualStyleBackColor = true;
			this._projectInSourceControlRadioButton.CheckedChanged += new System.EventHandler(this._projectInSourceControlRadioButton_CheckedChanged);
			// 
			// _projectOnDiskButton
			// 
			resources.ApplyResources(this._projectOnDiskButton, "_projectOnDiskButton");
			this._projectOnDiskButton.Name = "_projectOnDiskButton";
			this._projectOnDiskButton.UseVisualStyleBackColor = true;
			this._projectOnDiskButton.Click += new System.EventHandler(this._projectOnDiskButton_Click);
			// 
			// _projectOnDiskTextBox
			// 
			resources.ApplyResources(this._projectOnDiskTextBox, "_projectOnDiskTextBox");
			this._projectOnDiskTextBox.Name = "_projectOnDiskTextBox";
			// 
			// _projectOnDiskRadioButton
			// 
			resources.ApplyResources(this._projectOnDiskRadioButton, "_projectOnDiskRadioButton");
			this._projectOnDiskRadioButton.Name = "_projectOnDiskRadioButton";
			this._projectOnDiskRadioButton.TabStop = true;
			this._projectOnDiskRadioButton.UseVisualStyleBackColor = true;
			this._projectOnDiskRadioButton.CheckedChanged += new System.EventHandler(this._projectOnDiskRadioButton_CheckedChanged);
			// 
			// groupBox2
			// 
			resources.ApplyResources(groupBox2, "groupBox2");
			groupBox2.Controls.Add(this._ignorePropertiesCheckBox);
			groupBox2.Controls.Add(this._ignoreCommentsCheckBox);
			groupBox2.Controls.Add(this._ignoreWhitespaceCheckBox);
			groupBox2.Name = "groupBox2";
			groupBox2.TabStop = false;
			// 
			// _ignorePropertiesCheckBox
			// 
			resources.ApplyResources(this._ignorePropertiesCheckBox, "_ignorePropertiesCheckBox");
			this._ignorePropertiesCheckBox.Name = "_ignorePropertiesCheckBox";
			this._ignorePropertiesCheckBox.UseVisualStyleBackColor = true;
			// 
			// _ignoreCommentsCheckBox
			// 
			resources.ApplyResources(this._ignoreCommentsCheckBox, "_ignoreCommentsCheckBox");
			this._ignoreCommentsCheckBox.Name = "_ignoreCommentsCheckBox";
			this._ignoreCommentsCheckBox.UseVisualStyleBackColor = true;
			// 
			// _ignoreWhitespaceCheckBox
			// 
			resources.ApplyResources(this._ignoreWhitespaceCheckBox, "_ignoreWhitespaceCheckBox");
			this._ignoreWhitespaceCheckBox.Name = "_ignoreWhitespaceCheckBox";
			this._ignoreWhitespaceCheckBox.UseVisualStyleBackColor = true;
			// 
			// _cancelButton
			// 
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.UseVisualStyleBackColor = true;
			// 
			// _okButton
			// 
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._okButton.Name = "_okButton";
			this._okButton.UseVisualStyleBackColor = true;
			this._okButton.Click += new System.EventHandler(this._okButton_Click);
			// 
			// _selectProjectOnDiskDialog
			// 
			this._selectProjectOnDiskDialog.DefaultExt = "project";
			resources.ApplyResources(this._selectProjectOnDiskDialog, "_selectProjectOnDiskDialog");
			// 
			// ProjectCompareDialog
			// 
			this.AcceptButton = this._okButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(groupBox2);
			this.Controls.Add(groupBox1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProjectCompareDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			groupBox1.ResumeLayout(false);
			groupBox1.PerformLayout();
			groupBox2.ResumeLayout(false);
			groupBox2.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.ComponentModel.IContainer components;
		private Button _projectOnDiskButton;
		private TextBox _projectOnDiskTextBox;
		private RadioButton _projectOnDiskRadioButton;
		private RadioButton _projectInSourceControlRadioButton;
		private Button _locationButton;
		private Label _locationLabel;
		private Label _portLabel;
		private Label _hostLabel;
		private TextBox _locationTextBox;
		private TextBox _portTextBox;
		private TextBox _hostTextBox;
		private CheckBox _ignoreCommentsCheckBox;
		private CheckBox _ignoreWhitespaceCheckBox;
		private CheckBox _ignorePropertiesCheckBox;
		private Button _cancelButton;
		private Button _okButton;
		private OpenFileDialog _selectProjectOnDiskDialog;
	}
}
