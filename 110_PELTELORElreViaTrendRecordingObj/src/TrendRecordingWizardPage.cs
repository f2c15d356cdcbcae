/*
 * Wizard page with a label and a name text box, both laid out and localized from resources in
 * InitializeComponent. The factory reads the text box through ObjectNameControl to name the new
 * object's packet.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Globalization;

using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
	/// <summary>
	/// User control for specifying the properties of a new trend object
	/// </summary>
	public class TrendRecordingWizardPage : UserControl, IValidateableControl
	{
		#region Data

		private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));
	
		private Label _nameLabel;
		private TextBox _nameTextBox;

		// Designer data
		private Container components = null;
		
		#endregion
		
		#region Constructors
		
		/// <summary>
		/// Construct this object
		/// </summary>
		public TrendRecordingWizardPage()
		{
			InitializeComponent();
		}

		#endregion

		#region Properties

		internal Control ObjectNameControl
		{
			get { return _nameTextBox; }
		}

		#endregion

		#region Overrides
		
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// components is null unless something assigns it, hence the check.
				if (components != null)
				{
					components.Dispose();
				}
			}
			
			base.Dispose(disposing);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
		}

		#endregion

		#region Implementation

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(TrendRecordingWizardPage));
			this._nameLabel = new System.Windows.Forms.Label();
			this._nameTextBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// _nameLabel
			// 
			resources.ApplyResources(this._nameLabel, "_nameLabel", CultureInfo.CurrentUICulture);
			this._nameLabel.Name = "_nameLabel";
			// 
			// _nameTextBox
			// 
			resources.ApplyResources(this._nameTextBox, "_nameTextBox", CultureInfo.CurrentUICulture);
			this._nameTextBox.Name = "_nameTextBox";
			// 
			// TrendRecordingWizardPage
			// 
			this.Controls.Add(this._nameTextBox);
			this.Controls.Add(this._nameLabel);
			resources.ApplyResources(this, "$this", CultureInfo.CurrentUICulture);
			this.Name = "TrendRecordingWizardPage";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region IValidateableControl Members

		public bool Validate(ref string stMessage, ref Control failedControl)
		{
			// Accepts any input, including an empty name, and leaves both ref parameters
			// unchanged.
			return true;
		}

		#endregion
	}
}
