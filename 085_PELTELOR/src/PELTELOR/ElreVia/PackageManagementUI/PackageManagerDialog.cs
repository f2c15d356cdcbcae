/*
 * Hosts a PackageManagerControl in a fixed dialog and passes it the installation mode and whether
 * the store controls are shown. The constructors only record these two settings. The control
 * itself is built in OnLoad, so it sees the values the constructors set after chaining to the
 * parameterless one. When the store is hidden, OnLoad also turns off the package engine's
 * automatic update search.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.PackageManagement;

namespace PELTELOR.ElreVia.PackageManagementUI
{
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_package_manager.htm")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "Pat002", Justification = "/ No F1 help available")]
	public class PackageManagerDialog : Form
	{
		#region members

		Font _boldFont;
		PackageManagerControl _maintainControl;
		private System.Windows.Forms.Panel _panel;
		private System.ComponentModel.IContainer components;

		InstallationMode _mode;

		// if StoreControllVisiblity = true, then the package Manager looks like before
		// If StoreControllVisiblity = false there will no connection to 
		// the package store.
		bool _storeConntrolVisiblity = true;

		#endregion members

		#region constructor

		public PackageManagerDialog()
		{
			InitializeComponent();
			// Derived from Font after InitializeComponent, so it follows the font the resources
			// applied.
			_boldFont = new Font(Font, FontStyle.Bold);
		}

		public PackageManagerDialog(InstallationMode mode)
			: this()
		{
			_mode = mode;
		}

		public PackageManagerDialog(bool storeConntrolVisiblity, InstallationMode mode)
			: this()
		{
			_storeConntrolVisiblity = storeConntrolVisiblity;
			_mode = mode;
		}

		#endregion constructor

		#region overides

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Built here rather than in a constructor because _mode and the visibility flag are
			// only set after this() has run InitializeComponent.
			_maintainControl = new PackageManagerControl(_mode);

			_maintainControl.SetStoreControlVisibility(_storeConntrolVisiblity); //hide store button

			if (!_storeConntrolVisiblity)
			{
				//if StoreControllVisiblity = false there will no automatically update search
				((IPackageEngine3)APEnvironment.PackageEngine).AutomaticUpdateSearch(false);
			}

			_maintainControl.Dock = DockStyle.Fill;
			_maintainControl.Visible = true;
			// Docked to fill _panel, whose size and position come from the dialog's resources.
			_panel.Controls.Add(_maintainControl);

			Activate();
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion overides
		
		#region Windows designer code
		
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PackageManagerDialog));
			this._panel = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// _panel
			// 
			resources.ApplyResources(this._panel, "_panel");
			this._panel.Name = "_panel";
			// 
			// PackageManagerDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this._panel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PackageManagerDialog";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);

		}

		#endregion
	}
}
