#region Using directives

using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
#endregion
namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
	public class FilterByVisuControl : FilterControlBase
	{
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button _deleteFilter;
    private System.Windows.Forms.Panel _availablePanel;
    private PELTELOR.ElreVia.Controls.Controls.TextBoxCue _filter;
    private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttvFindResult;

    public FilterByVisuControl()
		{
			InitializeComponent();
		}

    public override System.Windows.Forms.Control FilterControl
    {
      get { return _filter; }
    }

    protected override Panel ContentPanel
    {
      get { return _availablePanel; }
    }

    protected override TreeTableView FindView
    {
      get { return _ttvFindResult; }
    }

    protected override Control DeleteFilter
    {
      get { return _deleteFilter; }
    }

    protected override FindVisuFlags FindFlags
    {
      get { return FindVisuFlags.ByVisuName; }
    }

    protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{  
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterByVisuControl));
      this._deleteFilter = new System.Windows.Forms.Button();
      this._availablePanel = new System.Windows.Forms.Panel();
      this._ttvFindResult = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
      this._filter = new PELTELOR.ElreVia.Controls.Controls.TextBoxCue();
      this._availablePanel.SuspendLayout();
      this.SuspendLayout();
      //
      //_deleteFilter
      //      
      resources.ApplyResources(this._deleteFilter, "_deleteFilter");
      this._deleteFilter.Name = "_deleteFilter";
      this._deleteFilter.UseVisualStyleBackColor = true;
      //
      //_availablePanel
      //
      this._availablePanel.Controls.Add(this._ttvFindResult);
      resources.ApplyResources(this._availablePanel, "_availablePanel");
      this._availablePanel.Name = "_availablePanel";
      //
      // _ttvFindResult
      //      
      resources.ApplyResources(this._ttvFindResult, "_ttvFindResult");
      this._ttvFindResult.BackColor = System.Drawing.SystemColors.Window;
      this._ttvFindResult.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this._ttvFindResult.DoNotShrinkColumnsAutomatically = false;
      this._ttvFindResult.ForceFocusOnClick = false;
      this._ttvFindResult.GridLines = false;
      this._ttvFindResult.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
      this._ttvFindResult.HideSelection = true;
      this._ttvFindResult.ImmediateEdit = false;
      this._ttvFindResult.Indent = 20;
      this._ttvFindResult.KeepColumnWidthsAdjusted = true;
      this._ttvFindResult.Model = null;
      this._ttvFindResult.MultiSelect = true;
      this._ttvFindResult.Name = "_ttvFindResult";
      this._ttvFindResult.NoSearchStrings = false;
      this._ttvFindResult.OpenEditOnDblClk = false;
      this._ttvFindResult.ReadOnly = false;
      this._ttvFindResult.Scrollable = true;
      this._ttvFindResult.ShowLines = false;
      this._ttvFindResult.ShowPlusMinus = false;
      this._ttvFindResult.ShowRootLines = false;
      this._ttvFindResult.ToggleOnDblClk = false;
      //
      // _filter
      //
      resources.ApplyResources(this._filter, "_filter");
      this._filter.CueText = "Filtering by full or partial name of visualizations";
      this._filter.Name = "_filter";
      this._filter.ShowEvenIfFocused = true;
      //
			//FilterByVisuControl
			//
      resources.ApplyResources(this, "$this");      
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;      
      this.Controls.Add(this._filter);
      this.Controls.Add(this._availablePanel);      
			this.Controls.Add(this._deleteFilter);			
			this.Name = "FilterByVisuControl";
      this._availablePanel.ResumeLayout(false);
      this._availablePanel.PerformLayout();
			this.ResumeLayout(false);
      this.PerformLayout();      
		}
	}
}
