namespace PELTELOR.ElreVia.VisualEditor.VisualElemList
{
    partial class VisualElemListEditor
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VisualElemListEditor));
            this._treeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this.SuspendLayout();
            // 
            // _treeTableView
            // 
            this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
            this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._treeTableView, "_treeTableView");
            this._treeTableView.DoNotShrinkColumnsAutomatically = false;
            this._treeTableView.GridLines = true;
            this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._treeTableView.HideSelection = true;
            this._treeTableView.ImmediateEdit = true;
            this._treeTableView.Indent = 20;
            this._treeTableView.KeepColumnWidthsAdjusted = false;
            this._treeTableView.Model = null;
            this._treeTableView.MultiSelect = true;
            this._treeTableView.ImmediateEdit = true;
            this._treeTableView.Name = "_treeTableView";
            this._treeTableView.OpenEditOnDblClk = true;
            this._treeTableView.ReadOnly = false;
            this._treeTableView.Scrollable = true;
            this._treeTableView.ShowLines = false;
            this._treeTableView.ShowPlusMinus = true;
            this._treeTableView.ShowRootLines = true;
            this._treeTableView.SelectionChanged += new System.EventHandler(this.OnTreeTableViewSelectionChanged);
            // 
            // VisualElemListEditor
            // 
            this.Controls.Add(this._treeTableView);
            this.Name = "VisualElemListEditor";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
        }

        #endregion

        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _treeTableView;
    }
}
