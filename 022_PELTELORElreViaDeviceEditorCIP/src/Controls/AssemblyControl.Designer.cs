using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Controls
{
    partial class AssemblyControl
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AssemblyControl));
            this._gBAssembly = new System.Windows.Forms.GroupBox();
            this._ttVParamNEntries = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._addToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this._moveUpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._moveDownToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._toolStrip = new System.Windows.Forms.ToolStrip();
            this._btnAdd = new System.Windows.Forms.ToolStripButton();
            this._btnDelete = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this._btnMoveUp = new System.Windows.Forms.ToolStripButton();
            this._btnMoveDown = new System.Windows.Forms.ToolStripButton();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._gBAssembly.SuspendLayout();
            this._contextMenuStrip.SuspendLayout();
            this._toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // _gBAssembly
            // 
            this._gBAssembly.Controls.Add(this._ttVParamNEntries);
            this._gBAssembly.Controls.Add(this._toolStrip);
            resources.ApplyResources(this._gBAssembly, "_gBAssembly");
            this._gBAssembly.Name = "_gBAssembly";
            this._gBAssembly.TabStop = false;
            // 
            // _ttVParamNEntries
            // 
            this._ttVParamNEntries.AllowColumnReorder = false;
            this._ttVParamNEntries.AutoRestoreSelection = true;
            this._ttVParamNEntries.BackColor = System.Drawing.SystemColors.Window;
            this._ttVParamNEntries.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._ttVParamNEntries.ContextMenuStrip = this._contextMenuStrip;
            resources.ApplyResources(this._ttVParamNEntries, "_ttVParamNEntries");
            this._ttVParamNEntries.DoNotShrinkColumnsAutomatically = false;
            this._ttVParamNEntries.ForceFocusOnClick = false;
            this._ttVParamNEntries.GridLines = false;
            this._ttVParamNEntries.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._ttVParamNEntries.ImmediateEdit = true;
            this._ttVParamNEntries.Indent = 20;
            this._ttVParamNEntries.KeepColumnWidthsAdjusted = true;
            this._ttVParamNEntries.Model = null;
            this._ttVParamNEntries.MultiSelect = true;
            this._ttVParamNEntries.Name = "_ttVParamNEntries";
            this._ttVParamNEntries.NoSearchStrings = false;
            this._ttVParamNEntries.OnlyWhenFocused = false;
            this._ttVParamNEntries.OpenEditOnDblClk = true;
            this._ttVParamNEntries.ReadOnly = false;
            this._ttVParamNEntries.Scrollable = true;
            this._ttVParamNEntries.ShowLines = true;
            this._ttVParamNEntries.ShowPlusMinus = true;
            this._ttVParamNEntries.ShowRootLines = true;
            this._ttVParamNEntries.ToggleOnDblClk = false;
            this._ttVParamNEntries.AfterEditAccepted += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewEditEventHandler(this._ttVParamNEntries_AfterEditAccepted);
            this._ttVParamNEntries.SelectionChanged += new System.EventHandler(this._ttVParamNEntries_SelectionChanged);
            // 
            // _contextMenuStrip
            // 
            this._contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._addToolStripMenuItem,
            this._deleteToolStripMenuItem,
            this.toolStripSeparator2,
            this._moveUpToolStripMenuItem,
            this._moveDownToolStripMenuItem});
            this._contextMenuStrip.Name = "_contextMenuStrip";
            resources.ApplyResources(this._contextMenuStrip, "_contextMenuStrip");
            // 
            // _addToolStripMenuItem
            // 
            resources.ApplyResources(this._addToolStripMenuItem, "_addToolStripMenuItem");
            this._addToolStripMenuItem.Name = "_addToolStripMenuItem";
            this._addToolStripMenuItem.Click += new System.EventHandler(this.addToolStripMenuItem_Click);
            // 
            // _deleteToolStripMenuItem
            // 
            resources.ApplyResources(this._deleteToolStripMenuItem, "_deleteToolStripMenuItem");
            this._deleteToolStripMenuItem.Name = "_deleteToolStripMenuItem";
            this._deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // _moveUpToolStripMenuItem
            // 
            resources.ApplyResources(this._moveUpToolStripMenuItem, "_moveUpToolStripMenuItem");
            this._moveUpToolStripMenuItem.Name = "_moveUpToolStripMenuItem";
            this._moveUpToolStripMenuItem.Click += new System.EventHandler(this.moveUpToolStripMenuItem_Click);
            // 
            // _moveDownToolStripMenuItem
            // 
            resources.ApplyResources(this._moveDownToolStripMenuItem, "_moveDownToolStripMenuItem");
            this._moveDownToolStripMenuItem.Name = "_moveDownToolStripMenuItem";
            this._moveDownToolStripMenuItem.Click += new System.EventHandler(this.moveDownToolStripMenuItem_Click);
            // 
            // _toolStrip
            // 
            this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._btnAdd,
            this._btnDelete,
            this.toolStripSeparator1,
            this._btnMoveUp,
            this._btnMoveDown});
            this._toolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            resources.ApplyResources(this._toolStrip, "_toolStrip");
            this._toolStrip.Name = "_toolStrip";
            // 
            // _btnAdd
            // 
            resources.ApplyResources(this._btnAdd, "_btnAdd");
            this._btnAdd.Name = "_btnAdd";
            this._btnAdd.Click += new System.EventHandler(this._btnAdd_Click);
            // 
            // _btnDelete
            // 
            resources.ApplyResources(this._btnDelete, "_btnDelete");
            this._btnDelete.Name = "_btnDelete";
            this._btnDelete.Click += new System.EventHandler(this._btnDelete_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // _btnMoveUp
            // 
            resources.ApplyResources(this._btnMoveUp, "_btnMoveUp");
            this._btnMoveUp.Name = "_btnMoveUp";
            this._btnMoveUp.Click += new System.EventHandler(this._btnMoveUp_Click);
            // 
            // _btnMoveDown
            // 
            resources.ApplyResources(this._btnMoveDown, "_btnMoveDown");
            this._btnMoveDown.Name = "_btnMoveDown";
            this._btnMoveDown.Click += new System.EventHandler(this._btnMoveDown_Click);
            // 
            // _toolTip
            // 
            this._toolTip.ShowAlways = true;
            // 
            // AssemblyControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._gBAssembly);
            resources.ApplyResources(this, "$this");
            this.Name = "AssemblyControl";
            this._gBAssembly.ResumeLayout(false);
            this._gBAssembly.PerformLayout();
            this._contextMenuStrip.ResumeLayout(false);
            this._toolStrip.ResumeLayout(false);
            this._toolStrip.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttVParamNEntries;
        private System.Windows.Forms.GroupBox _gBAssembly;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStrip _toolStrip;
        private System.Windows.Forms.ToolTip _toolTip;
        private ToolStripButton _btnAdd;
        private ToolStripButton _btnDelete;
        private ToolStripButton _btnMoveUp;
        private ToolStripButton _btnMoveDown;
        private ContextMenuStrip _contextMenuStrip;
        private ToolStripMenuItem _addToolStripMenuItem;
        private ToolStripMenuItem _deleteToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem _moveUpToolStripMenuItem;
        private ToolStripMenuItem _moveDownToolStripMenuItem;
    }
}
