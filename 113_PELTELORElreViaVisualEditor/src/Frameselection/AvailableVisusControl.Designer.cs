namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
    partial class AvailableVisusControl
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Alle verwendeten Ressourcen bereinigen.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AvailableVisusControl));
            this._tab = new System.Windows.Forms.TabControl();
            this._tabVisu = new System.Windows.Forms.TabPage();
            this._byVisu = new PELTELOR.ElreVia.VisualEditor.Frameselection.FilterByVisuControl();
            this._tabInstOrType = new System.Windows.Forms.TabPage();
            this._byTypeInstance = new PELTELOR.ElreVia.VisualEditor.Frameselection.FilterByTypeOrInstanceControl();
            this._imageList = new System.Windows.Forms.ImageList(this.components);
            this._tab.SuspendLayout();
            this._tabVisu.SuspendLayout();
            this._tabInstOrType.SuspendLayout();
            this.SuspendLayout();
            // 
            // _tab
            // 
            this._tab.Controls.Add(this._tabVisu);
            this._tab.Controls.Add(this._tabInstOrType);
            resources.ApplyResources(this._tab, "_tab");
            this._tab.ImageList = this._imageList;
            this._tab.Name = "_tab";
            this._tab.SelectedIndex = 0;
            // 
            // _tabVisu
            // 
            this._tabVisu.Controls.Add(this._byVisu);
            resources.ApplyResources(this._tabVisu, "_tabVisu");
            this._tabVisu.Name = "_tabVisu";
            this._tabVisu.UseVisualStyleBackColor = true;
            // 
            // _byVisu
            // 
            resources.ApplyResources(this._byVisu, "_byVisu");
            this._byVisu.Name = "_byVisu";
            this._byVisu.ContentSelectionChanged += new System.EventHandler<System.EventArgs>(this.OnContentSelectionChanged);
            this._byVisu.ContentDoubleClick += new System.EventHandler<System.EventArgs>(this.OnContentDoubleClick);
            // 
            // _tabInstOrType
            // 
            this._tabInstOrType.Controls.Add(this._byTypeInstance);
            resources.ApplyResources(this._tabInstOrType, "_tabInstOrType");
            this._tabInstOrType.Name = "_tabInstOrType";
            this._tabInstOrType.UseVisualStyleBackColor = true;
            // 
            // _byTypeInstance
            // 
            resources.ApplyResources(this._byTypeInstance, "_byTypeInstance");
            this._byTypeInstance.Name = "_byTypeInstance";
            this._byTypeInstance.ContentSelectionChanged += new System.EventHandler<System.EventArgs>(this.OnContentSelectionChanged);
            this._byTypeInstance.ContentDoubleClick += new System.EventHandler<System.EventArgs>(this.OnContentDoubleClick);
            // 
            // _imageList
            // 
            this._imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_imageList.ImageStream")));
            this._imageList.TransparentColor = System.Drawing.Color.Transparent;
            this._imageList.Images.SetKeyName(0, "VisualEditorSmall.ico");
            this._imageList.Images.SetKeyName(1, "VarSmall.ico");
            // 
            // AvailableVisusControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._tab);
            this.Name = "AvailableVisusControl";
            this._tab.ResumeLayout(false);
            this._tabVisu.ResumeLayout(false);
            this._tabInstOrType.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TabControl _tab;
        private System.Windows.Forms.TabPage _tabVisu;
        private System.Windows.Forms.TabPage _tabInstOrType;
        private System.Windows.Forms.ImageList _imageList;
        private FilterByVisuControl _byVisu;
        private FilterByTypeOrInstanceControl _byTypeInstance;
    }
}
