namespace PELTELOR.ElreVia.ProfinetIO.Topology
{
    partial class TopologyForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TopologyForm));
            this._treeTable = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._OkButton = new System.Windows.Forms.Button();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.refreshButton = new System.Windows.Forms.ToolStripButton();
            this.getIMButton = new System.Windows.Forms.ToolStripButton();
            this.setIPButton = new System.Windows.Forms.ToolStripButton();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // _treeTable
            // 
            resources.ApplyResources(this._treeTable, "_treeTable");
            this._treeTable.BackColor = System.Drawing.SystemColors.Window;
            this._treeTable.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._treeTable.DoNotShrinkColumnsAutomatically = false;
            this._treeTable.ForceFocusOnClick = false;
            this._treeTable.GridLines = true;
            this._treeTable.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._treeTable.HideSelection = false;
            this._treeTable.ImmediateEdit = true;
            this._treeTable.Indent = 20;
            this._treeTable.KeepColumnWidthsAdjusted = false;
            this._treeTable.Model = null;
            this._treeTable.MultiSelect = true;
            this._treeTable.Name = "_treeTable";
            this._treeTable.NoSearchStrings = false;
            this._treeTable.OpenEditOnDblClk = true;
            this._treeTable.ReadOnly = false;
            this._treeTable.Scrollable = true;
            this._treeTable.ShowLines = true;
            this._treeTable.ShowPlusMinus = true;
            this._treeTable.ShowRootLines = true;
            this._treeTable.ToggleOnDblClk = false;
            this._treeTable.SelectionChanged += new System.EventHandler(this._treeTable_SelectionChanged);
            // 
            // _OkButton
            // 
            resources.ApplyResources(this._OkButton, "_OkButton");
            this._OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._OkButton.Name = "_OkButton";
            this._OkButton.UseVisualStyleBackColor = true;
            // 
            // toolStrip
            // 
            this.toolStrip.CanOverflow = false;
            resources.ApplyResources(this.toolStrip, "toolStrip");
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.refreshButton,
            this.getIMButton,
            this.setIPButton});
            this.toolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStrip.Name = "toolStrip";
            // 
            // refreshButton
            // 
            this.refreshButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.refreshButton, "refreshButton");
            this.refreshButton.Name = "refreshButton";
            this.refreshButton.Click += new System.EventHandler(this.refreshButton_Click);
            // 
            // getIMButton
            // 
            this.getIMButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.getIMButton, "getIMButton");
            this.getIMButton.Name = "getIMButton";
            this.getIMButton.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.getIMButton.Click += new System.EventHandler(this.getIMButton_Click);
            // 
            // setIPButton
            // 
            this.setIPButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.setIPButton, "setIPButton");
            this.setIPButton.Name = "setIPButton";
            this.setIPButton.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.setIPButton.Click += new System.EventHandler(this.setIPButton_Click);
            // 
            // TopologyForm
            // 
            this.AcceptButton = this._OkButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this._OkButton);
            this.Controls.Add(this._treeTable);
            this.Name = "TopologyForm";
            this.ShowIcon = false;
            this.Load += new System.EventHandler(this.TopologyForm_Load);
            this.Shown += new System.EventHandler(this.TopologyForm_Shown);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public PELTELOR.ElreVia.Controls.Controls.TreeTableView _treeTable;
        private System.Windows.Forms.Button _OkButton;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripButton refreshButton;
        private System.Windows.Forms.ToolStripButton getIMButton;
        private System.Windows.Forms.ToolStripButton setIPButton;
    }
}
