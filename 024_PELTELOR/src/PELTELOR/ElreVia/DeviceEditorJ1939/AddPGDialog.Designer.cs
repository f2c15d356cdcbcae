namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    partial class AddPGDialog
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddPGDialog));
            this._tabControl = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this._gbFilter = new System.Windows.Forms.GroupBox();
            this._rbAll = new System.Windows.Forms.RadioButton();
            this._rbP2P = new System.Windows.Forms.RadioButton();
            this._rbBroadcast = new System.Windows.Forms.RadioButton();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this._PGTreeTable = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._Description = new System.Windows.Forms.RichTextBox();
            this._btReset = new System.Windows.Forms.Button();
            this._tbSearch = new System.Windows.Forms.TextBox();
            this._lblSearch = new System.Windows.Forms.Label();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label9 = new System.Windows.Forms.Label();
            this._tbDesc = new System.Windows.Forms.RichTextBox();
            this._AddPGBinding = new System.Windows.Forms.BindingSource(this.components);
            this.label8 = new System.Windows.Forms.Label();
            this._numPrio = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this._numLength = new System.Windows.Forms.NumericUpDown();
            this._tbName = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._numReserved = new System.Windows.Forms.NumericUpDown();
            this._numDatapage = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this._numPGN = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this._numPDUSpec = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this._numPDUFormat = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this._btOK = new System.Windows.Forms.Button();
            this._btCancel = new System.Windows.Forms.Button();
            this._errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this._tabControl.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this._gbFilter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._AddPGBinding)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numPrio)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numLength)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numReserved)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numDatapage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numPGN)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numPDUSpec)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numPDUFormat)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // _tabControl
            // 
            resources.ApplyResources(this._tabControl, "_tabControl");
            this._tabControl.Controls.Add(this.tabPage1);
            this._tabControl.Controls.Add(this.tabPage2);
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            this._tabControl.Selected += new System.Windows.Forms.TabControlEventHandler(this._tabControl_Selected);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this._gbFilter);
            this.tabPage1.Controls.Add(this.splitContainer1);
            this.tabPage1.Controls.Add(this._btReset);
            this.tabPage1.Controls.Add(this._tbSearch);
            this.tabPage1.Controls.Add(this._lblSearch);
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // _gbFilter
            // 
            this._gbFilter.Controls.Add(this._rbAll);
            this._gbFilter.Controls.Add(this._rbP2P);
            this._gbFilter.Controls.Add(this._rbBroadcast);
            resources.ApplyResources(this._gbFilter, "_gbFilter");
            this._gbFilter.Name = "_gbFilter";
            this._gbFilter.TabStop = false;
            // 
            // _rbAll
            // 
            resources.ApplyResources(this._rbAll, "_rbAll");
            this._rbAll.Name = "_rbAll";
            this._rbAll.TabStop = true;
            this._rbAll.UseVisualStyleBackColor = true;
            this._rbAll.CheckedChanged += new System.EventHandler(this.rbFilterTypeChanged);
            // 
            // _rbP2P
            // 
            resources.ApplyResources(this._rbP2P, "_rbP2P");
            this._rbP2P.Name = "_rbP2P";
            this._rbP2P.TabStop = true;
            this._rbP2P.UseVisualStyleBackColor = true;
            this._rbP2P.CheckedChanged += new System.EventHandler(this.rbFilterTypeChanged);
            // 
            // _rbBroadcast
            // 
            resources.ApplyResources(this._rbBroadcast, "_rbBroadcast");
            this._rbBroadcast.Name = "_rbBroadcast";
            this._rbBroadcast.TabStop = true;
            this._rbBroadcast.UseVisualStyleBackColor = true;
            this._rbBroadcast.CheckedChanged += new System.EventHandler(this.rbFilterTypeChanged);
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this._PGTreeTable);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this._Description);
            // 
            // _PGTreeTable
            // 
            resources.ApplyResources(this._PGTreeTable, "_PGTreeTable");
            this._PGTreeTable.BackColor = System.Drawing.SystemColors.Window;
            this._PGTreeTable.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._PGTreeTable.DoNotShrinkColumnsAutomatically = false;
            this._PGTreeTable.ForceFocusOnClick = false;
            this._PGTreeTable.GridLines = true;
            this._PGTreeTable.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._PGTreeTable.HideSelection = true;
            this._PGTreeTable.ImmediateEdit = false;
            this._PGTreeTable.Indent = 20;
            this._PGTreeTable.KeepColumnWidthsAdjusted = false;
            this._PGTreeTable.Model = null;
            this._PGTreeTable.MultiSelect = true;
            this._PGTreeTable.Name = "_PGTreeTable";
            this._PGTreeTable.NoSearchStrings = false;
            this._PGTreeTable.OpenEditOnDblClk = false;
            this._PGTreeTable.ReadOnly = false;
            this._PGTreeTable.Scrollable = true;
            this._PGTreeTable.ShowLines = true;
            this._PGTreeTable.ShowPlusMinus = true;
            this._PGTreeTable.ShowRootLines = true;
            this._PGTreeTable.ToggleOnDblClk = false;
            this._PGTreeTable.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.PGTreeTable_ColumnClick);
            this._PGTreeTable.SelectionChanged += new System.EventHandler(this.PGTreeTable_SelectionChanged);
            this._PGTreeTable.Load += new System.EventHandler(this._PGTreeTable_Load);
            // 
            // _Description
            // 
            resources.ApplyResources(this._Description, "_Description");
            this._Description.Name = "_Description";
            this._Description.ReadOnly = true;
            // 
            // _btReset
            // 
            resources.ApplyResources(this._btReset, "_btReset");
            this._btReset.Name = "_btReset";
            this._btReset.UseVisualStyleBackColor = true;
            this._btReset.Click += new System.EventHandler(this._btReset_Click);
            // 
            // _tbSearch
            // 
            resources.ApplyResources(this._tbSearch, "_tbSearch");
            this._tbSearch.Name = "_tbSearch";
            this._tbSearch.Enter += new System.EventHandler(this._tbSearch_Enter);
            this._tbSearch.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._tbSearch_KeyPress);
            this._tbSearch.Leave += new System.EventHandler(this._tbSearch_Leave);
            // 
            // _lblSearch
            // 
            resources.ApplyResources(this._lblSearch, "_lblSearch");
            this._lblSearch.Name = "_lblSearch";
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.groupBox2);
            this.tabPage2.Controls.Add(this.groupBox1);
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.label9);
            this.groupBox2.Controls.Add(this._tbDesc);
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.Controls.Add(this._numPrio);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this._numLength);
            this.groupBox2.Controls.Add(this._tbName);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // _tbDesc
            // 
            resources.ApplyResources(this._tbDesc, "_tbDesc");
            this._tbDesc.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._AddPGBinding, "Description", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._tbDesc.Name = "_tbDesc";
            this._tbDesc.Enter += new System.EventHandler(this._tbDesc_Enter);
            this._tbDesc.Leave += new System.EventHandler(this._tbDesc_Leave);
            // 
            // _AddPGBinding
            // 
            this._AddPGBinding.DataSource = typeof(CustomPGModel);
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // _numPrio
            // 
            this._numPrio.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._AddPGBinding, "Priority", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._numPrio, "_numPrio");
            this._numPrio.Maximum = new decimal(new int[] { 7, 0, 0, 0 });
            this._numPrio.Name = "_numPrio";
            this._numPrio.Value = new decimal(new int[] { 3, 0, 0, 0 });
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // _numLength
            // 
            this._numLength.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._AddPGBinding, "Length", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._numLength, "_numLength");
            this._numLength.Maximum = new decimal(new int[] { 1785, 0, 0, 0 });
            this._numLength.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this._numLength.Name = "_numLength";
            this._numLength.Value = new decimal(new int[] { 8, 0, 0, 0 });
            // 
            // _tbName
            // 
            this._tbName.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._AddPGBinding, "Name", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._tbName, "_tbName");
            this._tbName.Name = "_tbName";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this._numReserved);
            this.groupBox1.Controls.Add(this._numDatapage);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this._numPGN);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this._numPDUSpec);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this._numPDUFormat);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _numReserved
            // 
            this._numReserved.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._AddPGBinding, "Reserved", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._numReserved, "_numReserved");
            this._numReserved.Maximum = new decimal(new int[] { 1, 0, 0, 0 });
            this._numReserved.Name = "_numReserved";
            // 
            // _numDatapage
            // 
            this._numDatapage.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._AddPGBinding, "Datapage", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._numDatapage, "_numDatapage");
            this._numDatapage.Maximum = new decimal(new int[] { 1, 0, 0, 0 });
            this._numDatapage.Name = "_numDatapage";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // _numPGN
            // 
            this._numPGN.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._AddPGBinding, "PGN", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._numPGN, "_numPGN");
            this._numPGN.Maximum = new decimal(new int[] { 262143, 0, 0, 0 });
            this._numPGN.Name = "_numPGN";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // _numPDUSpec
            // 
            this._numPDUSpec.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._AddPGBinding, "PDUSpecific", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._numPDUSpec, "_numPDUSpec");
            this._numPDUSpec.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this._numPDUSpec.Name = "_numPDUSpec";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _numPDUFormat
            // 
            this._numPDUFormat.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._AddPGBinding, "PDUFormat", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._numPDUFormat, "_numPDUFormat");
            this._numPDUFormat.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this._numPDUFormat.Name = "_numPDUFormat";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _btOK
            // 
            resources.ApplyResources(this._btOK, "_btOK");
            this._btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btOK.Name = "_btOK";
            this._btOK.UseVisualStyleBackColor = true;
            this._btOK.Click += new System.EventHandler(this._btOK_Click);
            // 
            // _btCancel
            // 
            resources.ApplyResources(this._btCancel, "_btCancel");
            this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btCancel.Name = "_btCancel";
            this._btCancel.UseVisualStyleBackColor = true;
            // 
            // _errorProvider1
            // 
            this._errorProvider1.ContainerControl = this;
            this._errorProvider1.DataSource = this._AddPGBinding;
            // 
            // AddPGDialog
            // 
            this.AcceptButton = this._btOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._btCancel);
            this.Controls.Add(this._btOK);
            this.Controls.Add(this._tabControl);
            this.Name = "AddPGDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.AddPGDialog_FormClosed);
            this._tabControl.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this._gbFilter.ResumeLayout(false);
            this._gbFilter.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._AddPGBinding)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numPrio)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numLength)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numReserved)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numDatapage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numPGN)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numPDUSpec)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numPDUFormat)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl _tabControl;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _PGTreeTable;
        private System.Windows.Forms.TextBox _tbSearch;
        private System.Windows.Forms.Label _lblSearch;
        private System.Windows.Forms.Button _btOK;
        private System.Windows.Forms.Button _btCancel;
        private System.Windows.Forms.Button _btReset;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.RichTextBox _Description;
        private System.Windows.Forms.RadioButton _rbP2P;
        private System.Windows.Forms.RadioButton _rbBroadcast;
        private System.Windows.Forms.RadioButton _rbAll;
        private System.Windows.Forms.GroupBox _gbFilter;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown _numPDUFormat;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown _numPDUSpec;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown _numPGN;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.RichTextBox _tbDesc;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.NumericUpDown _numPrio;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.NumericUpDown _numLength;
        private System.Windows.Forms.TextBox _tbName;
        private System.Windows.Forms.NumericUpDown _numReserved;
        private System.Windows.Forms.NumericUpDown _numDatapage;
        private System.Windows.Forms.BindingSource _AddPGBinding;
        private System.Windows.Forms.ErrorProvider _errorProvider1;
    }
}
