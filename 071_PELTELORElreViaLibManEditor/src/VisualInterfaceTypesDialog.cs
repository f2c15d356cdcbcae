/*
 * Fixed-size dialog that shows a property control with OK and Cancel buttons; its layout and texts
 * come from the form's resources. A caller supplies the model through SetPropertyModelProvider,
 * which binds it to the property control. Both buttons carry a DialogResult, so either one closes
 * the dialog with OK or Cancel.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.LibManEditor
{
	[AssociatedOnlineHelpTopic("core.libmaneditor.editor.chm::/editor_window.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_obj_library_manager.htm")]
	public class VisualInterfaceTypesDialog : Form
	{
		#region Constants
		/// <summary>
		/// Applied as the property control's column widths each time a new model provider is bound.
		/// </summary>
		private static readonly int[] _nColumnWidth = {180, 180};
		#endregion

		#region Member
		private IPropertyModelProvider _modelProvider;		
		#endregion

		private Label _explanationLabel;
		private Button _okButton;
		private Button _cancelButton;
		private PropertyControl _propertyControl;
		private Panel _panelOkCancel;
		private Label _labelHelp;
		private System.ComponentModel.Container components = null;

		#region Konstruktion/Dekonstruktion
		public VisualInterfaceTypesDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		#endregion // Konstruktion/Dekonstruktion

		#region Initialisierung/Kommandos
		public void SetPropertyModelProvider(object propertyModelProvider)
		{
			IPropertyModelProvider iModelProvider = propertyModelProvider	as IPropertyModelProvider;

			// Objects that are not an IPropertyModelProvider, and the provider already set, are
			// ignored. The control is rebound only when the provider actually changes.
			if (iModelProvider != null && (iModelProvider != _modelProvider))
			{
				_modelProvider = iModelProvider;
				_propertyControl.PropertyModelProvider = iModelProvider;
				_propertyControl.ColumnWidths = _nColumnWidth;
			}
		}
		#endregion // Initialisierung/Kommandos

		#region Visual Studio
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// components is never assigned in this class, so it stays null and only the base
				// disposal runs.
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VisualInterfaceTypesDialog));
			this._propertyControl = new PropertyControl();
			this._explanationLabel = new System.Windows.Forms.Label();
			this._okButton = new System.Windows.Forms.Button();
			this._cancelButton = new System.Windows.Forms.Button();
			this._panelOkCancel = new System.Windows.Forms.Panel();
			this._labelHelp = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// _propertyControl
			// 
			resources.ApplyResources(this._propertyControl, "_propertyControl");
			this._propertyControl.Name = "_propertyControl";
			this._propertyControl.PropertyModelProvider = null;
			this._propertyControl.SortAscending = true;
			this._propertyControl.SortByCategory = "";
			this._propertyControl.SortByType = true;
			// 
			// _explanationLabel
			// 
			resources.ApplyResources(this._explanationLabel, "_explanationLabel");
			this._explanationLabel.Name = "_explanationLabel";
			// 
			// _okButton
			// 
			this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.Name = "_okButton";
			this._okButton.Click += new EventHandler(this.OnOkButtonClick);
			// 
			// _cancelButton
			// 
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.Name = "_cancelButton";
			// 
			// _panelOkCancel
			// 
			resources.ApplyResources(this._panelOkCancel, "_panelOkCancel");
			this._panelOkCancel.Name = "_panelOkCancel";
			// 
			// _labelHelp
			// 
			resources.ApplyResources(this._labelHelp, "_labelHelp");
			this._labelHelp.Name = "_labelHelp";
			// 
			// VisualInterfaceTypesDialog
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this._explanationLabel);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._labelHelp);
			this.Controls.Add(this._propertyControl);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "VisualInterfaceTypesDialog";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);

		}
		#endregion

		#endregion // Visual Studio

		#region Ereignisbehandlung
		private void OnOkButtonClick(object sender, EventArgs e)
		{
			// The button already carries DialogResult.OK, so this assignment repeats it. Setting
			// it closes the form when shown modally.
			this.DialogResult = DialogResult.OK;
		}
		#endregion //Ereignisbehandlung
	}
}
