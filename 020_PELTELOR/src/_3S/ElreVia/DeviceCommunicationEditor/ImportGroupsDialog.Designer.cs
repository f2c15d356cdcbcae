namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
  partial class ImportGroupsDialog
  {
	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.TabControl _tabControl;
	private PELTELOR.ElreVia.Controls.Controls.TreeTableView _projectGroupListView;
	private System.Windows.Forms.Button _cancelButton;
	private System.Windows.Forms.Button _okButton;

	protected override void Dispose(bool disposing)
	{
	  if (disposing && (components != null))
	  {
		components.Dispose();
	  }
	  base.Dispose(disposing);
	}

	#region Windows Form Designer generated code

	private void InitializeComponent()
	{
	  this.components = new System.ComponentModel.Container();
	  System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportGroupsDialog));
	  this._projectGroupListView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
	  this._tabControl = new System.Windows.Forms.TabControl();
	  this._cancelButton = new System.Windows.Forms.Button();
	  this._okButton = new System.Windows.Forms.Button();
	  System.Windows.Forms.TabPage _projectGroupsTabPage = new System.Windows.Forms.TabPage();
	  System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
	  _projectGroupsTabPage.SuspendLayout();
	  this._tabControl.SuspendLayout();
	  this.SuspendLayout();
	  // 
	  // _projectGroupsTabPage
	  // 
	  _projectGroupsTabPage.Controls.Add(this._projectGroupListView);
	  _projectGroupsTabPage.Controls.Add(label1);
	  resources.ApplyResources(_projectGroupsTabPage, "_projectGroupsTabPage");
	  _projectGroupsTabPage.Name = "_projectGroupsTabPage";
	  _projectGroupsTabPage.UseVisualStyleBackColor = true;
	  // 
	  // _projectGroupListView
	  // 
	  this._projectGroupListView.BackColor = System.Drawing.SystemColors.Window;
	  this._projectGroupListView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
	  this._projectGroupListView.DoNotShrinkColumnsAutomatically = false;
	  this._projectGroupListView.GridLines = false;
	  this._projectGroupListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
	  this._projectGroupListView.HideSelection = false;
	  this._projectGroupListView.ImmediateEdit = false;
	  this._projectGroupListView.Indent = 20;
	  this._projectGroupListView.KeepColumnWidthsAdjusted = true;
	  resources.ApplyResources(this._projectGroupListView, "_projectGroupListView");
	  this._projectGroupListView.Model = null;
	  this._projectGroupListView.MultiSelect = true;
	  this._projectGroupListView.Name = "_projectGroupListView";
	  this._projectGroupListView.OpenEditOnDblClk = false;
	  this._projectGroupListView.ReadOnly = false;
	  this._projectGroupListView.Scrollable = true;
	  this._projectGroupListView.ShowLines = false;
	  this._projectGroupListView.ShowPlusMinus = false;
	  this._projectGroupListView.ShowRootLines = false;
	  // 
	  // label1
	  // 
	  resources.ApplyResources(label1, "label1");
	  label1.Name = "label1";
	  // 
	  // _tabControl
	  // 
	  this._tabControl.Controls.Add(_projectGroupsTabPage);
	  resources.ApplyResources(this._tabControl, "_tabControl");
	  this._tabControl.Name = "_tabControl";
	  this._tabControl.SelectedIndex = 0;
	  // 
	  // _cancelButton
	  // 
	  this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
	  resources.ApplyResources(this._cancelButton, "_cancelButton");
	  this._cancelButton.Name = "_cancelButton";
	  this._cancelButton.UseVisualStyleBackColor = true;
	  // 
	  // _okButton
	  // 
	  this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
	  resources.ApplyResources(this._okButton, "_okButton");
	  this._okButton.Name = "_okButton";
	  this._okButton.UseVisualStyleBackColor = true;
	  this._okButton.Click += new System.EventHandler(this._okButton_Click);
	  // 
	  // ImportGroupsDialog
	  // 
	  this.AcceptButton = this._okButton;
	  resources.ApplyResources(this, "$this");
	  this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
	  this.CancelButton = this._cancelButton;
	  this.Controls.Add(this._okButton);
	  this.Controls.Add(this._cancelButton);
	  this.Controls.Add(this._tabControl);
	  this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
	  this.MaximizeBox = false;
	  this.MinimizeBox = false;
	  this.Name = "ImportGroupsDialog";
	  this.ShowIcon = false;
	  this.ShowInTaskbar = false;
	  _projectGroupsTabPage.ResumeLayout(false);
	  this._tabControl.ResumeLayout(false);
	  this.ResumeLayout(false);
	}

	#endregion
  }
}
