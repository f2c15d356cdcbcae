using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using OnlineHelp = PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.POUObject
{
	/// <summary>
	/// The dialog used for selecting the language for methods.
	/// </summary>
	/// <remarks>Not totally unlike FunctionBlockLanguageDialog.</remarks>
	[OnlineHelp.AssociatedOnlineHelpTopic("elrevia.chm::/_cds_f_obj_pou.htm")]
	[OnlineHelp.AssociatedOnlineHelpTopic("core.frame.overview.chm::/object_pou.htm")]
	public class SelectImplementationLanguageDialog : System.Windows.Forms.Form
	{
		private ImplementationObject.IImplementationObjectFactory _factory = null;


		#region Ctor, Dtor
		/// <summary>
		/// Creates the dialog.
		/// </summary>
		/// <param name="bCopyPaste">True to show the title used for copy and paste.</param>
		public SelectImplementationLanguageDialog(bool bCopyPaste)
		{
			InitializeComponent();
			if (bCopyPaste)
				this.Text = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),"Dialog_Title_CopyPaste");
		}

		#endregion

		#region Properties
		/// <summary>
		/// Gets the factory of the selected language, or null if none was chosen.
		/// </summary>
		public ImplementationObject.IImplementationObjectFactory Factory
		{
			get { return _factory; }
		}
		#endregion

		#region Overrides
		/// <summary>
		/// Performs initialization for the current dialog instance, which requires properties have been set
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);

			// True leaves out languages that require state, so a method can only get a stateless
			// language.
			POUWizardPage.FillLanguages(_methodLanguageComboBox, true);
			// Preselects the method language last confirmed with OK.
			POUWizardPage.SelectLanguage(_methodLanguageComboBox, MethodOptionsHelper.Language);

			_methodLanguageComboBox.Focus();
		}
		#endregion

		#region GUI
		private void _btnOK_Click(object sender, System.EventArgs e)
		{
			if (_methodLanguageComboBox.SelectedItem != null)
			{
				_factory = ((ImplObjectFactoryEntry)_methodLanguageComboBox.SelectedItem).Factory;
				// Remembered only on OK with a selection, so Cancel keeps the earlier preference.
				MethodOptionsHelper.Language = ((ImplObjectFactoryEntry)_methodLanguageComboBox.SelectedItem).TypeGuidString;
			}
			else
			{
				_factory = null;
			}

			// The OK button is designed with DialogResult.OK. Without a selection it becomes
			// Cancel, so callers seeing OK always get a non-null Factory.
			DialogResult = _factory != null ? DialogResult.OK : DialogResult.Cancel;

			Close();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}






		#region Vom Designer generiert

		private System.Windows.Forms.Button _btnCancel;
		private System.Windows.Forms.Button _btnOK;
		private System.Windows.Forms.ComboBox _methodLanguageComboBox;
		private System.Windows.Forms.Label _methodLanguageLabel;
		private System.ComponentModel.IContainer components;

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectImplementationLanguageDialog));
			this._btnCancel = new System.Windows.Forms.Button();
			this._btnOK = new System.Windows.Forms.Button();
			this._methodLanguageComboBox = new System.Windows.Forms.ComboBox();
			this._methodLanguageLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// _btnCancel
			// 
			resources.ApplyResources(this._btnCancel, "_btnCancel");
			this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btnCancel.Name = "_btnCancel";
			// 
			// _btnOK
			// 
			resources.ApplyResources(this._btnOK, "_btnOK");
			this._btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._btnOK.Name = "_btnOK";
			this._btnOK.Click += new System.EventHandler(this._btnOK_Click);
			// 
			// _methodLanguageComboBox
			// 
			this._methodLanguageComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this._methodLanguageComboBox, "_methodLanguageComboBox");
			this._methodLanguageComboBox.Name = "_methodLanguageComboBox";
			this._methodLanguageComboBox.Sorted = true;
			// 
			// _methodLanguageLabel
			// 
			resources.ApplyResources(this._methodLanguageLabel, "_methodLanguageLabel");
			this._methodLanguageLabel.Name = "_methodLanguageLabel";
			// 
			// SelectImplementationLanguageDialog
			// 
			this.AcceptButton = this._btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._btnCancel;
			this.Controls.Add(this._methodLanguageComboBox);
			this.Controls.Add(this._methodLanguageLabel);
			this.Controls.Add(this._btnCancel);
			this.Controls.Add(this._btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SelectImplementationLanguageDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#endregion
	}
}
