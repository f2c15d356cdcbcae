namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
  partial class DefaultConfigEditor
  {
	private PELTELOR.ElreVia.Controls.Controls.TableColumnHeader _paramColumnHeader;
	private PELTELOR.ElreVia.Controls.Controls.TableColumnHeader _valueColumnHeader;
	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.Label _lbInfoText;
	private PELTELOR.ElreVia.Controls.Controls.TreeTableView _parameterTableView;

	protected override void Dispose(bool disposing)
	{
	  if (disposing && (components != null))
	  {
		components.Dispose();
	  }
	  base.Dispose(disposing);
	}

	#region Component Designer generated code

	private void InitializeComponent()
	{
	  this.components = new System.ComponentModel.Container();
	  System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DefaultConfigEditor));
	  this._paramColumnHeader = new PELTELOR.ElreVia.Controls.Controls.TableColumnHeader(this.components);
	  this._valueColumnHeader = new PELTELOR.ElreVia.Controls.Controls.TableColumnHeader(this.components);
	  this._parameterTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
	  this.SuspendLayout();
	  // 
	  // _paramColumnHeader
	  // 
	  this._paramColumnHeader.Editor = null;
	  this._paramColumnHeader.NoEdit = true;
	  this._paramColumnHeader.Renderer = null;
	  this._paramColumnHeader.Sorter = null;
	  this._paramColumnHeader.Text = "Parameter";
	  this._paramColumnHeader.Value = null;
	  // 
	  // _valueColumnHeader
	  // 
	  this._valueColumnHeader.Editor = null;
	  this._valueColumnHeader.Renderer = null;
	  this._valueColumnHeader.Sorter = null;
	  this._valueColumnHeader.Text = "Value";
	  this._valueColumnHeader.Value = null;
	  // 
	  // _parameterTableView
	  // 
	  resources.ApplyResources(this._parameterTableView, "_parameterTableView");
	  this._parameterTableView.BackColor = System.Drawing.SystemColors.Window;
	  this._parameterTableView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
	  this._parameterTableView.DoNotShrinkColumnsAutomatically = false;
	  this._parameterTableView.GridLines = false;
	  this._parameterTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
	  this._parameterTableView.HideSelection = true;
	  this._parameterTableView.ImmediateEdit = false;
	  this._parameterTableView.Indent = 20;
	  this._parameterTableView.KeepColumnWidthsAdjusted = true;
	  this._parameterTableView.Model = null;
	  this._parameterTableView.MultiSelect = true;
	  this._parameterTableView.Name = "_parameterTableView";
	  this._parameterTableView.OpenEditOnDblClk = true;
	  this._parameterTableView.ReadOnly = false;
	  this._parameterTableView.Scrollable = true;
	  this._parameterTableView.ShowLines = false;
	  this._parameterTableView.ShowPlusMinus = false;
	  this._parameterTableView.ShowRootLines = false;
	  // 
	  // DefaultConfigEditor
	  // 
	  this.Controls.Add(this._parameterTableView);
	  resources.ApplyResources(this, "$this");
	  this.Name = "DefaultConfigEditor";
	  this.ResumeLayout(false);
	}

	#endregion
  }
}
