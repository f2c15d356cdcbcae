#region Using directives

using System;
using System.Windows.Forms;
using System.ComponentModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;

#endregion

namespace PELTELOR.ElreVia.ApplicationObject
{
	/// <summary>
	/// Wizard page class for application object wizard.
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_obj_application.htm")]
	[AssociatedOnlineHelpTopic("core.frame.overview.chm::/application.htm")]
	public class ApplicationWizardPage : UserControl, IValidateableControl
	{
		private Label _nameLabel;
		private TextBox _nameTextBox;

		#region Component Designer generated code

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#endregion

		public ApplicationWizardPage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Returns the application's object name textbox.
		/// </summary>
		public Control ObjectNameControl
		{
			get { return _nameTextBox; }
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ApplicationWizardPage));
			this._nameLabel = new System.Windows.Forms.Label();
			this._nameTextBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// _nameLabel
			// 
			resources.ApplyResources(this._nameLabel, "_nameLabel");
			this._nameLabel.Name = "_nameLabel";
			// 
			// _nameTextBox
			// 
			resources.ApplyResources(this._nameTextBox, "_nameTextBox");
			this._nameTextBox.Name = "_nameTextBox";
			// 
			// ApplicationWizardPage
			// 
			this.Controls.Add(this._nameTextBox);
			this.Controls.Add(this._nameLabel);
			resources.ApplyResources(this, "$this");
			this.Name = "ApplicationWizardPage";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region IValidateable Members

		public bool Validate(ref string stMessage, ref Control failedControl)
		{
			// The name is checked with surrounding whitespace trimmed, so leading or trailing
			// spaces alone do not make it invalid.
			if (!ApplicationObject.CheckIdentifier(_nameTextBox.Text.Trim()))
			{
				// Invalid identifier.
				stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NameMustBeIdentifier");
				// The failing control is returned so the wizard can put focus on it.
				failedControl = _nameTextBox;
				return false;
			}

			return true;
		}

		#endregion
	}
}
