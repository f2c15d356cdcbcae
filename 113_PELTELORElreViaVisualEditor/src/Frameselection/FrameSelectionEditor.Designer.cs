namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
	partial class FrameSelectionEditor
	{
		private System.ComponentModel.IContainer components = null;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrameSelectionEditor));
			this._cancel = new System.Windows.Forms.Button();
			this._ok = new System.Windows.Forms.Button();
			this._splitContainer = new System.Windows.Forms.SplitContainer();
			this._available = new AvailableVisusControl();
			this._lblAction = new System.Windows.Forms.Label();
			this._rightSidePanel = new System.Windows.Forms.Panel();
			this._ttvSelection = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this._insertSelection = new System.Windows.Forms.ToolStripButton();
			this._deleteSelection = new System.Windows.Forms.ToolStripButton();
			this._moveUp = new System.Windows.Forms.ToolStripButton();
			this._moveDown = new System.Windows.Forms.ToolStripButton();
			this.label3 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this._splitContainer)).BeginInit();
			this._splitContainer.Panel1.SuspendLayout();
			this._splitContainer.Panel2.SuspendLayout();
			this._splitContainer.SuspendLayout();
			this._rightSidePanel.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// _cancel
			// 
			resources.ApplyResources(this._cancel, "_cancel");
			this._cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancel.Name = "_cancel";
			this._cancel.UseVisualStyleBackColor = true;
			// 
			// _ok
			// 
			resources.ApplyResources(this._ok, "_ok");
			this._ok.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._ok.Name = "_ok";
			this._ok.UseVisualStyleBackColor = true;
			// 
			// _splitContainer
			// 
			resources.ApplyResources(this._splitContainer, "_splitContainer");
			this._splitContainer.Name = "_splitContainer";
			// 
			// _splitContainer.Panel1
			// 
			this._splitContainer.Panel1.Controls.Add(this._available);
			this._splitContainer.Panel1.Controls.Add(this._lblAction);
			// 
			// _splitContainer.Panel2
			// 
			this._splitContainer.Panel2.Controls.Add(this._rightSidePanel);
			this._splitContainer.Panel2.Controls.Add(this.label3);
			// 
			// _available
			// 
			resources.ApplyResources(this._available, "_available");
			this._available.Name = "_available";
			this._available.SelectByVisuName = true;
			this._available.ContentDoubleClick += new System.EventHandler(this._leftSide_DoubleClick);
			this._available.ContentSelectionChanged += new System.EventHandler(this._ttv_SelectionChanged);
			// 
			// _lblAction
			// 
			resources.ApplyResources(this._lblAction, "_lblAction");
			this._lblAction.BackColor = System.Drawing.Color.DarkGray;
			this._lblAction.ForeColor = System.Drawing.Color.White;
			this._lblAction.Name = "_lblAction";
			this._lblAction.UseMnemonic = false;
			// 
			// _rightSidePanel
			// 
			resources.ApplyResources(this._rightSidePanel, "_rightSidePanel");
			this._rightSidePanel.Controls.Add(this._ttvSelection);
			this._rightSidePanel.Controls.Add(this.toolStrip1);
			this._rightSidePanel.Name = "_rightSidePanel";
			// 
			// _ttvSelection
			// 
			resources.ApplyResources(this._ttvSelection, "_ttvSelection");
			this._ttvSelection.BackColor = System.Drawing.SystemColors.Window;
			this._ttvSelection.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._ttvSelection.DoNotShrinkColumnsAutomatically = false;
			this._ttvSelection.ForceFocusOnClick = false;
			this._ttvSelection.GridLines = false;
			this._ttvSelection.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._ttvSelection.HideSelection = true;
			this._ttvSelection.ImmediateEdit = false;
			this._ttvSelection.Indent = 20;
			this._ttvSelection.KeepColumnWidthsAdjusted = true;
			this._ttvSelection.Model = null;
			this._ttvSelection.MultiSelect = true;
			this._ttvSelection.Name = "_ttvSelection";
			this._ttvSelection.NoSearchStrings = false;
			this._ttvSelection.OpenEditOnDblClk = false;
			this._ttvSelection.ReadOnly = false;
			this._ttvSelection.Scrollable = true;
			this._ttvSelection.ShowLines = false;
			this._ttvSelection.ShowPlusMinus = false;
			this._ttvSelection.ShowRootLines = false;
			this._ttvSelection.SmallImageList = null;
			this._ttvSelection.ToggleOnDblClk = false;
			this._ttvSelection.SelectionChanged += new System.EventHandler(this._ttv_SelectionChanged);
			this._ttvSelection.DoubleClick += new System.EventHandler(this._ttvSelection_DoubleClick);
			// 
			// toolStrip1
			// 
			resources.ApplyResources(this.toolStrip1, "toolStrip1");
			this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this._insertSelection,
			this._deleteSelection,
			this._moveUp,
			this._moveDown});
			this.toolStrip1.Name = "toolStrip1";
			// 
			// _insertSelection
			// 
			resources.ApplyResources(this._insertSelection, "_insertSelection");
			this._insertSelection.Name = "_insertSelection";
			this._insertSelection.Click += new System.EventHandler(this._insertSelection_Click);
			// 
			// _deleteSelection
			// 
			resources.ApplyResources(this._deleteSelection, "_deleteSelection");
			this._deleteSelection.Name = "_deleteSelection";
			this._deleteSelection.Click += new System.EventHandler(this._deleteSelection_Click);
			// 
			// _moveUp
			// 
			resources.ApplyResources(this._moveUp, "_moveUp");
			this._moveUp.Name = "_moveUp";
			this._moveUp.Click += new System.EventHandler(this._moveUp_Click);
			// 
			// _moveDown
			// 
			resources.ApplyResources(this._moveDown, "_moveDown");
			this._moveDown.Name = "_moveDown";
			this._moveDown.Click += new System.EventHandler(this._moveDown_Click);
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.BackColor = System.Drawing.Color.DarkGray;
			this.label3.ForeColor = System.Drawing.Color.White;
			this.label3.Name = "label3";
			this.label3.UseMnemonic = false;
			// 
			// FrameSelectionEditor
			// 
			this.AcceptButton = this._ok;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._cancel;
			this.Controls.Add(this._splitContainer);
			this.Controls.Add(this._ok);
			this.Controls.Add(this._cancel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrameSelectionEditor";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.FrameSelectionEditor_Load);
			this._splitContainer.Panel1.ResumeLayout(false);
			this._splitContainer.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._splitContainer)).EndInit();
			this._splitContainer.ResumeLayout(false);
			this._rightSidePanel.ResumeLayout(false);
			this._rightSidePanel.PerformLayout();
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Button _cancel;
		private System.Windows.Forms.Button _ok;
		private System.Windows.Forms.SplitContainer _splitContainer;
		private System.Windows.Forms.Label _lblAction;
		private System.Windows.Forms.Panel _rightSidePanel;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripButton _insertSelection;
		private System.Windows.Forms.ToolStripButton _deleteSelection;
		private System.Windows.Forms.ToolStripButton _moveUp;
		private System.Windows.Forms.ToolStripButton _moveDown;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttvSelection;
		private AvailableVisusControl _available;
	}
}
