namespace PELTELOR.ElreVia.VisualElem
{
    partial class ExecuteCommandInputActionControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.Windows.Forms.Label labelTop;
        private System.Windows.Forms.ComboBox comboBoxCommands;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.Button buttonRemove;
        private System.Windows.Forms.Button buttonUp;
        private System.Windows.Forms.ImageList imageList1;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button buttonDown;
        private System.Windows.Forms.Panel _pnConfiguration;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _treeTableView;
        private System.Windows.Forms.Label _lblDescription;
        private System.Windows.Forms.Label label1;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExecuteCommandInputActionControl));
            this.labelTop = new System.Windows.Forms.Label();
            this.comboBoxCommands = new System.Windows.Forms.ComboBox();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.buttonRemove = new System.Windows.Forms.Button();
            this.buttonUp = new System.Windows.Forms.Button();
            this.buttonDown = new System.Windows.Forms.Button();
            this._treeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._lblDescription = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this._pnConfiguration = new System.Windows.Forms.Panel();
            this._pnConfiguration.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelTop
            // 
            resources.ApplyResources(this.labelTop, "labelTop");
            this.labelTop.Name = "labelTop";
            // 
            // comboBoxCommands
            // 
            resources.ApplyResources(this.comboBoxCommands, "comboBoxCommands");
            this.comboBoxCommands.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCommands.Name = "comboBoxCommands";
            this.comboBoxCommands.SelectedIndexChanged += new System.EventHandler(this.comboBoxCommands_SelectedIndexChanged);
            // 
            // buttonAdd
            // 
            resources.ApplyResources(this.buttonAdd, "buttonAdd");
            this.buttonAdd.ImageList = this.imageList1;
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "");
            this.imageList1.Images.SetKeyName(1, "");
            this.imageList1.Images.SetKeyName(2, "");
            this.imageList1.Images.SetKeyName(3, "");
            // 
            // buttonRemove
            // 
            resources.ApplyResources(this.buttonRemove, "buttonRemove");
            this.buttonRemove.ImageList = this.imageList1;
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
            // 
            // buttonUp
            // 
            resources.ApplyResources(this.buttonUp, "buttonUp");
            this.buttonUp.ImageList = this.imageList1;
            this.buttonUp.Name = "buttonUp";
            this.buttonUp.Click += new System.EventHandler(this.buttonUp_Click);
            // 
            // buttonDown
            // 
            resources.ApplyResources(this.buttonDown, "buttonDown");
            this.buttonDown.ImageList = this.imageList1;
            this.buttonDown.Name = "buttonDown";
            this.buttonDown.Click += new System.EventHandler(this.buttonDown_Click);
            // 
            // _treeTableView
            // 
            this._treeTableView.AllowColumnReorder = false;
            resources.ApplyResources(this._treeTableView, "_treeTableView");
            this._treeTableView.AutoRestoreSelection = false;
            this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
            this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._treeTableView.DoNotShrinkColumnsAutomatically = false;
            this._treeTableView.ForceFocusOnClick = false;
            this._treeTableView.GridLines = true;
            this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._treeTableView.ImmediateEdit = true;
            this._treeTableView.Indent = 20;
            this._treeTableView.KeepColumnWidthsAdjusted = false;
            this._treeTableView.Model = null;
            this._treeTableView.MultiSelect = false;
            this._treeTableView.Name = "_treeTableView";
            this._treeTableView.NoSearchStrings = false;
            this._treeTableView.OnlyWhenFocused = false;
            this._treeTableView.OpenEditOnDblClk = true;
            this._treeTableView.ReadOnly = false;
            this._treeTableView.Scrollable = true;
            this._treeTableView.ShowLines = false;
            this._treeTableView.ShowPlusMinus = false;
            this._treeTableView.ShowRootLines = false;
            this._treeTableView.ToggleOnDblClk = false;
            // 
            // _lblDescription
            // 
            resources.ApplyResources(this._lblDescription, "_lblDescription");
            this._lblDescription.Name = "_lblDescription";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _pnConfiguration
            // 
            resources.ApplyResources(this._pnConfiguration, "_pnConfiguration");
            this._pnConfiguration.Controls.Add(this.label1);
            this._pnConfiguration.Controls.Add(this._lblDescription);
            this._pnConfiguration.Controls.Add(this._treeTableView);
            this._pnConfiguration.Controls.Add(this.buttonDown);
            this._pnConfiguration.Controls.Add(this.buttonUp);
            this._pnConfiguration.Controls.Add(this.buttonRemove);
            this._pnConfiguration.Controls.Add(this.buttonAdd);
            this._pnConfiguration.Controls.Add(this.comboBoxCommands);
            this._pnConfiguration.Controls.Add(this.labelTop);
            this._pnConfiguration.Name = "_pnConfiguration";
            // 
            // ExecuteCommandInputActionControl
            // 
            this.Controls.Add(this._pnConfiguration);
            resources.ApplyResources(this, "$this");
            this.Name = "ExecuteCommandInputActionControl";
            this._pnConfiguration.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
