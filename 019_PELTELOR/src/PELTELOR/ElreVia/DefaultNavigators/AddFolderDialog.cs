/*
 * Form that asks for a folder name, with OK and Cancel set as the form's accept and cancel
 * buttons. Each text change is checked: text that is empty after trimming shows an error icon
 * beside the text box and disables OK, and any other text clears the icon and enables OK. The
 * check runs only on TextChanged, so until the text first changes, OK keeps whatever state the
 * designer resources gave it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DefaultNavigators
{
	/// <summary>
	/// Summary description for AddFolderDialog.
	/// </summary>
	[AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_cds_cmd_add_folder.htm")]
	[AssociatedOnlineHelpTopicAttribute("elrevia.chm::/Add_Folder.htm")]
	[AssociatedOnlineHelpTopicAttribute("core.NavigatorControl.Objects.chm::/Add_Folder....htm")]
	public class AddFolderDialog : Form
	{
		#region Fields

		private Label			_label;
		private TextBox			_textBox;
		private PictureBox		_pictureBox;
		private Button			_okButton;
		private Button			_cancelButton;
		private ErrorProvider	_errorProvider;
		private IContainer		components = null;

		#endregion
		
		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public AddFolderDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets/Sets the name of the folder.
		/// </summary>
		public string FolderName
		{
			// Returns the raw text, so leading or trailing spaces around a name that passed the
			// trimmed check stay in the folder name.
			get { return _textBox.Text; }
			set { _textBox.Text = value; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The container owns the ErrorProvider, so disposing it releases that too.
			if ( disposing && components != null ) 
				components.Dispose();
			base.Dispose( disposing );
		}

		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddFolderDialog));
			this._label = new System.Windows.Forms.Label();
			this._textBox = new System.Windows.Forms.TextBox();
			this._pictureBox = new System.Windows.Forms.PictureBox();
			this._okButton = new System.Windows.Forms.Button();
			this._cancelButton = new System.Windows.Forms.Button();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// _label
			// 
			this._label.AccessibleDescription = null;
			this._label.AccessibleName = null;
			resources.ApplyResources(this._label, "_label");
			this._errorProvider.SetError(this._label, resources.GetString("_label.Error"));
			this._label.Font = null;
			this._errorProvider.SetIconAlignment(this._label, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_label.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._label, ((int)(resources.GetObject("_label.IconPadding"))));
			this._label.Name = "_label";
			// 
			// _textBox
			// 
			this._textBox.AccessibleDescription = null;
			this._textBox.AccessibleName = null;
			resources.ApplyResources(this._textBox, "_textBox");
			this._textBox.BackgroundImage = null;
			this._errorProvider.SetError(this._textBox, resources.GetString("_textBox.Error"));
			this._textBox.Font = null;
			this._errorProvider.SetIconAlignment(this._textBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_textBox.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._textBox, ((int)(resources.GetObject("_textBox.IconPadding"))));
			this._textBox.TextChanged += new System.EventHandler(this.OnTextBoxTextChanged);
			// 
			// _pictureBox
			// 
			this._pictureBox.AccessibleDescription = null;
			this._pictureBox.AccessibleName = null;
			resources.ApplyResources(this._pictureBox, "_pictureBox");
			this._pictureBox.BackgroundImage = null;
			this._errorProvider.SetError(this._pictureBox, resources.GetString("_pictureBox.Error"));
			this._pictureBox.Font = null;
			this._errorProvider.SetIconAlignment(this._pictureBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_pictureBox.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._pictureBox, ((int)(resources.GetObject("_pictureBox.IconPadding"))));
			this._pictureBox.ImageLocation = null;
			// 
			// _okButton
			// 
			this._okButton.AccessibleDescription = null;
			this._okButton.AccessibleName = null;
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.BackgroundImage = null;
			this._errorProvider.SetError(this._okButton, resources.GetString("_okButton.Error"));
			this._okButton.Font = null;
			this._errorProvider.SetIconAlignment(this._okButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_okButton.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._okButton, ((int)(resources.GetObject("_okButton.IconPadding"))));
			// 
			// _cancelButton
			// 
			this._cancelButton.AccessibleDescription = null;
			this._cancelButton.AccessibleName = null;
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.BackgroundImage = null;
			this._errorProvider.SetError(this._cancelButton, resources.GetString("_cancelButton.Error"));
			this._cancelButton.Font = null;
			this._errorProvider.SetIconAlignment(this._cancelButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_cancelButton.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._cancelButton, ((int)(resources.GetObject("_cancelButton.IconPadding"))));
			// 
			// _errorProvider
			// 
			resources.ApplyResources(this._errorProvider, "_errorProvider");
			this._errorProvider.ContainerControl = this;
			// 
			// AddFolderDialog
			//
			this.AcceptButton = this._okButton;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._pictureBox);
			this.Controls.Add(this._textBox);
			this.Controls.Add(this._label);
			this.Icon = null;
			((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Handles the verification of the input.
		/// </summary>
		/// <param name="sender">Event source.</param>
		/// <param name="e">Event args.</param>
		private void OnTextBoxTextChanged(object sender, EventArgs e)
		{
			// Trimming makes whitespace-only input such as "   " count as empty.
			if (_textBox.Text.Trim().Length > 0)
			{
				_errorProvider.SetError(_textBox, null);
				_okButton.Enabled = true;
			}
			else
			{
				string InvalidFolderName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InvalidFolderName");
				_errorProvider.SetError(_textBox, InvalidFolderName);
				_okButton.Enabled = false;
			}
		}
	}
}
