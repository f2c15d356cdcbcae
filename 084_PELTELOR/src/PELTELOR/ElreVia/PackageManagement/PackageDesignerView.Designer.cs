namespace PELTELOR.ElreVia.PackageManagement
{
    partial class PackageDesignerView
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

        #region Vom Windows Form-Designer generierter Code

        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TreeView _treeView;
        private TabbedPropertyGrid _propertyGrid;       
        private System.Windows.Forms.ToolStripButton _tsbNew;
        private System.Windows.Forms.ToolStripButton _tsbOpen;
        private System.Windows.Forms.ToolStripButton _tsbSave;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton _tsbValidate;
        private System.Windows.Forms.ToolStrip _menuStrip;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton _tsbInstall;
        private System.Windows.Forms.ToolStripButton _tsbUninstall;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton _tsbAddProjectArchiveItems;
        private System.Windows.Forms.ToolStripDropDownButton _tsbSaveAsDD;
        private System.Windows.Forms.ToolStripMenuItem _tsbSaveAs;
        private System.Windows.Forms.ToolStripMenuItem _tsbSaveAsUnipped;       

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PackageDesignerView));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this._treeView = new System.Windows.Forms.TreeView();
            this._propertyGrid = new PELTELOR.ElreVia.PackageManagement.TabbedPropertyGrid();
            this._tsbNew = new System.Windows.Forms.ToolStripButton();
            this._tsbOpen = new System.Windows.Forms.ToolStripButton();
            this._tsbSave = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this._tsbValidate = new System.Windows.Forms.ToolStripButton();
            this._menuStrip = new System.Windows.Forms.ToolStrip();
            this._tsbSaveAsDD = new System.Windows.Forms.ToolStripDropDownButton();
            this._tsbSaveAs = new System.Windows.Forms.ToolStripMenuItem();
            this._tsbSaveAsUnipped = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this._tsbInstall = new System.Windows.Forms.ToolStripButton();
            this._tsbUninstall = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this._tsbAddProjectArchiveItems = new System.Windows.Forms.ToolStripButton();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this._menuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this._treeView);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this._propertyGrid);
            // 
            // _treeView
            // 
            resources.ApplyResources(this._treeView, "_treeView");
            this._treeView.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawAll;
            this._treeView.Name = "_treeView";
            this._treeView.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.OnTreeViewDrawNode);
            this._treeView.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.OnTreeViewBeforeSelect);
            this._treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnTreeViewAfterSelect);
            this._treeView.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnTreeViewKeyUp);
            this._treeView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnTreeViewMouseDown);
            // 
            // _propertyGrid
            // 
            resources.ApplyResources(this._propertyGrid, "_propertyGrid");
            this._propertyGrid.Name = "_propertyGrid";
            this._propertyGrid.PropertySort = System.Windows.Forms.PropertySort.Alphabetical;
            this._propertyGrid.ToolbarVisible = false;
            // 
            // _tsbNew
            // 
            this._tsbNew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._tsbNew, "_tsbNew");
            this._tsbNew.Name = "_tsbNew";
            this._tsbNew.Click += new System.EventHandler(this.OnNewPackageClick);
            // 
            // _tsbOpen
            // 
            this._tsbOpen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._tsbOpen, "_tsbOpen");
            this._tsbOpen.Name = "_tsbOpen";
            this._tsbOpen.Click += new System.EventHandler(this.OnPackageOpenClick);
            // 
            // _tsbSave
            // 
            this._tsbSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._tsbSave, "_tsbSave");
            this._tsbSave.Name = "_tsbSave";
            this._tsbSave.Click += new System.EventHandler(this.OnSaveClick);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // _tsbValidate
            // 
            this._tsbValidate.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._tsbValidate, "_tsbValidate");
            this._tsbValidate.Name = "_tsbValidate";
            this._tsbValidate.Click += new System.EventHandler(this.OnValidateClick);
            // 
            // _menuStrip
            // 
            this._menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._tsbNew,
            this._tsbOpen,
            this._tsbSave,
            this._tsbSaveAsDD,
            this.toolStripSeparator1,
            this._tsbValidate,
            this.toolStripSeparator2,
            this._tsbInstall,
            this._tsbUninstall,
            this.toolStripSeparator3,
            this._tsbAddProjectArchiveItems});
            resources.ApplyResources(this._menuStrip, "_menuStrip");
            this._menuStrip.Name = "_menuStrip";
            // 
            // _tsbSaveAsDD
            // 
            this._tsbSaveAsDD.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbSaveAsDD.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._tsbSaveAs,
            this._tsbSaveAsUnipped});
            resources.ApplyResources(this._tsbSaveAsDD, "_tsbSaveAsDD");
            this._tsbSaveAsDD.Name = "_tsbSaveAsDD";
            // 
            // _tsbSaveAs
            // 
            resources.ApplyResources(this._tsbSaveAs, "_tsbSaveAs");
            this._tsbSaveAs.Name = "_tsbSaveAs";
            this._tsbSaveAs.Click += new System.EventHandler(this.OnSaveAsClick);
            // 
            // _tsbSaveAsUnipped
            // 
            this._tsbSaveAsUnipped.Name = "_tsbSaveAsUnipped";
            resources.ApplyResources(this._tsbSaveAsUnipped, "_tsbSaveAsUnipped");
            this._tsbSaveAsUnipped.Click += new System.EventHandler(this.OnSaveAsUnzippedClick);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // _tsbInstall
            // 
            this._tsbInstall.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this._tsbInstall, "_tsbInstall");
            this._tsbInstall.Name = "_tsbInstall";
            this._tsbInstall.Click += new System.EventHandler(this.OnInstallClick);
            // 
            // _tsbUninstall
            // 
            this._tsbUninstall.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this._tsbUninstall, "_tsbUninstall");
            this._tsbUninstall.Name = "_tsbUninstall";
            this._tsbUninstall.Click += new System.EventHandler(this.OnUninstallClick);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // _tsbAddProjectArchiveItems
            // 
            this._tsbAddProjectArchiveItems.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this._tsbAddProjectArchiveItems, "_tsbAddProjectArchiveItems");
            this._tsbAddProjectArchiveItems.Name = "_tsbAddProjectArchiveItems";
            this._tsbAddProjectArchiveItems.Click += new System.EventHandler(this.OnProjectToPackageClick);
            // 
            // PackageDesignerView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this._menuStrip);
            this.Name = "PackageDesignerView";
            this.Load += new System.EventHandler(this.OnLoad);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this._menuStrip.ResumeLayout(false);
            this._menuStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
