/*
 * A dialog that builds a list of signals to return to its caller, either picked from a database or
 * typed in by the user. The first tab loads signals through a DAO into a tree table, with text
 * search and column sorting through SignalSelectModel, SignalNode and SignalComparer. The second
 * tab edits a CustomSignalModel through data binding, and that model's Error text decides whether
 * OK is enabled. The field _bFromDatabase records which tab is active; the tree selection fills
 * _selectedSignals, and the OK click replaces that list with the custom signal when the second tab
 * is active. The caller reads GetSelectedSignals after the dialog closes, because FormClosed
 * closes the DAO but leaves the list in place.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;

using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    [AssociatedOnlineHelpTopic("core_CANbus_Configuration_Editor.chm::/_can_edt_j1939_ecu_txsignals.htm")]
    [AssociatedOnlineHelpTopic("core_CANbus_Configuration_Editor.chm::/J1939_ECU_txsignals.htm")]
	public class AddSignalDialog : Form
	{
        /// <summary>
        /// Created in the constructor and set back to null in FormClosed; the tree's Load handler
        /// recreates both when they are missing.
        /// </summary>
        private DAOFactory _factory;
        private ISignalDAO _sigDAO;

        /// <summary>
        /// Rebuilt from the tree on every selection change; on OK from the custom tab it holds
        /// exactly one entry.
        /// </summary>
        private List<ConfigSignal> _selectedSignals = new List<ConfigSignal>();
        /// <summary>
        /// Replaced on every FillTreeTable, so the sort state kept inside it starts over after each
        /// search.
        /// </summary>
        private SignalSelectModel _model;

        private string _sDatabasePath;

        /// <summary>
        /// True while the database tab is shown; it decides whether model changes drive the OK
        /// button and whether OK swaps in the custom signal.
        /// </summary>
        private bool _bFromDatabase = true;
        private CustomSignalModel _CustomSignalModel = new CustomSignalModel();

        public string sDatabasePath
        {
            get { return _sDatabasePath; }
        }

		/// <summary>
		/// The binding source stays in BeginInit until the model is attached. The PropertyChanged
		/// handler is hooked last, so setting up the bindings cannot change the OK button.
		/// </summary>
		public AddSignalDialog(string sDatabasePath)
		{
            InitializeComponent();
            //dynamic bindings
            ((ISupportInitialize)_AddSignalBinding).BeginInit();

            //Set DataSource for Controls
            _cbDatatype.DataSource = _CustomSignalModel.DataTypeList;
            // Each combo shows the Value of an entry, and SelectedValue, which is bound to the
            // model, takes its Key.
            _cbDatatype.DisplayMember = "Value";
            _cbDatatype.ValueMember = "Key";

             _cbByteOrder.DataSource = _CustomSignalModel.ByteOrderList;
             _cbByteOrder.DisplayMember = "Value";
             _cbByteOrder.ValueMember = "Key";
           
            _sDatabasePath = sDatabasePath;

            if (_factory == null)
            {
                _factory = DAOFactory.getDAOFactory(1, _sDatabasePath);
            }

            if (_sigDAO == null)
            {
                _sigDAO = _factory.GetSignalDAO();
            }
            // Fills the tree with every signal before the dialog is first shown.
            SearchSignals(string.Empty);

            //Binding Source for Custom Signalmodel
            _AddSignalBinding.DataSource = _CustomSignalModel;
            ((ISupportInitialize)_AddSignalBinding).EndInit();
            _CustomSignalModel.PropertyChanged += new PropertyChangedEventHandler(_CustomSignalModel_PropertyChanged);
		}

        /// <summary>
        /// On the custom tab, OK is enabled only while the model reports an empty or null Error. On
        /// the database tab, SignalTreeTable_SelectionChanged controls OK instead.
        /// </summary>
        void _CustomSignalModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!_bFromDatabase)
            {
                _btOK.Enabled = string.IsNullOrEmpty(_CustomSignalModel.Error);
            }
        }

        public List<ConfigSignal> GetSelectedSignals()
		{
            return _selectedSignals;
		}

        /// <summary>
        /// The Begin/EndUpdate pair sits in try/finally so the view redraws again even if adding a
        /// node throws.
        /// </summary>
        private void FillTreeTable(List<Signal> list)
        {
            try
            {
                _SignalTreeTable.BeginUpdate();

                _SignalTreeTable.DeselectAll();//To avoid crash
                _SignalTreeTable.Clear();

                // A fresh model resets the sort state to column 0, ascending.
                _model = new SignalSelectModel(_SignalTreeTable);

                for (int i = 0; i < list.Count; i++)
                {
                    _model.AddSignalNode(list[i]);
                }

                _SignalTreeTable.Model = _model;

                _SignalTreeTable.DistributeColumnWidths(new int[] { 1, 10 });
            }
            finally
            {
                _SignalTreeTable.EndUpdate();
            }
        }

        /// <summary>
        /// Empty text loads all signals. Any other text is wrapped in percent signs before the
        /// lookup, so "oil" is passed as "%oil%".
        /// </summary>
        private void SearchSignals(string stText)
        {
            List<Signal> slList = new List<Signal>();
            if(!stText.Equals(string.Empty))
            {
                slList = _sigDAO.FindByText("%"+stText+"%");
            }
            else
            {
                slList = _sigDAO.GetAllSignals();
            }
            FillTreeTable(slList);
        }

        /// <summary>
        /// Restores the factory and DAO if FormClosed has released them before the tree loads
        /// again.
        /// </summary>
        private void _PGTreeTable_Load(object sender, EventArgs e)
        {
            if (_sigDAO == null)
            {
                if (_factory == null)
                {
                    _factory = DAOFactory.getDAOFactory(1, _sDatabasePath);
                }

                if (_sigDAO == null)
                {
                    _sigDAO = _factory.GetSignalDAO();
                }
            }
        }

        /// <summary>
        /// Fits each column's width to its content, one column at a time.
        /// </summary>
        private void AdjustColumns()
        {
            for (int iCol = 0; iCol < _SignalTreeTable.Columns.Count; iCol++)
            {
                _SignalTreeTable.AdjustColumnWidth(iCol, true);
            }
        }

        /// <summary>
        /// Clears both references so the Load handler builds new ones. The custom model is reset so
        /// its values do not carry over to the next showing. _selectedSignals is kept for the
        /// caller.
        /// </summary>
        private void AddSignalDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (_sigDAO != null)
            {
                _sigDAO.Close();
            }
            _sigDAO = null;
            _factory = null;

            _CustomSignalModel.SetDefaultValues();
            _numSPN.Focus();
        }

        /// <summary>
        /// Return starts the search. While this box has focus, AcceptButton is null, so Return does
        /// not also press OK.
        /// </summary>
        private void _tbSearch_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')//Return
            {
                TextBox tbSearch = sender as TextBox;
                SearchSignals(tbSearch.Text);
            }
        }

        /// <summary>
        /// Empties the search box and reloads every signal.
        /// </summary>
        private void _btReset_Click(object sender, EventArgs e)
        {
            _tbSearch.Text = string.Empty;
            SearchSignals(string.Empty);
        }

        /// <summary>
        /// Any page other than index 0 counts as the custom tab and drops the database selection.
        /// Going back to page 0 rebuilds the selection from the tree, and that also resets the OK
        /// button.
        /// </summary>
        private void _tabControl_Selected(object sender, TabControlEventArgs e)
        {
            if (e.Action == TabControlAction.Selected && e.TabPageIndex != 0)
            {
                _btOK.Enabled = String.IsNullOrEmpty(_CustomSignalModel.Error);
                _bFromDatabase = false;
                _selectedSignals.Clear();
            }
            else
            {
                _bFromDatabase = true;
                // The handler does not read its arguments, so null is accepted.
                SignalTreeTable_SelectionChanged(this, null);
            }
        }

        private void SignalTreeTable_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            _model.SortByColumn(e.Column);
        }

        /// <summary>
        /// Only SignalNode items are added, each wrapped in a new ConfigSignal. OK is enabled only
        /// if at least one was found. The description is shown only when exactly one node is
        /// selected.
        /// </summary>
        private void SignalTreeTable_SelectionChanged(object sender, EventArgs e)
        {
            bool bValid = false;
            _selectedSignals.Clear();
            _Description.Text = string.Empty;
            if (_SignalTreeTable.SelectedNodes.Count > 0)
            {
                foreach (TreeTableViewNode node in _SignalTreeTable.SelectedNodes)
                {
                    ITreeTableNode item = _SignalTreeTable.GetModelNode(node);

                    if (item is SignalNode)
                    {
                        SignalNode _childItem = item as SignalNode;
                        _selectedSignals.Add(new ConfigSignal(_childItem.ItemData));
                        bValid = true;
                    }
                }
                //If more than one signal was selected we don't need a signal description in the Description textbox, if there is only one
                //we set it.
                if (_SignalTreeTable.SelectedNodes.Count == 1)
                {
                    ITreeTableNode item = _SignalTreeTable.GetModelNode(_SignalTreeTable.SelectedNodes[0]);
                    if (item is SignalNode)
                    { 
                         _Description.Text = (item as SignalNode).ItemData.sDescription;
                    }
                }
            }
            _btOK.Enabled = bValid;
        }

        /// <summary>
        /// _btOK has DialogResult.OK, so this runs just before the dialog closes. On the custom tab
        /// the result is reduced to the model's single Signal.
        /// </summary>
        private void _btOK_Click(object sender, EventArgs e)
        {
            if (!_bFromDatabase)
            {
                _selectedSignals.Clear();
                _selectedSignals.Add(_CustomSignalModel.Signal);
            }
        }

        /// <summary>
        /// Checks if the input of a textbox is only valid numbers, like 123.455 or -3.56645e+18
        /// </summary>
        /// <param name="sender">The sending component</param>
        /// <param name="e">the argument</param>
        private void DoubleValue_KeyPress(Object sender, KeyPressEventArgs e)
        {
            // Characters are checked one at a time, not by position. Control characters pass so
            // that Backspace and clipboard shortcuts still work.
            if (char.IsDigit(e.KeyChar) || char.IsControl(e.KeyChar)
                || e.KeyChar == '.' || e.KeyChar == '-' || e.KeyChar == '+'
                || e.KeyChar == 'e' || e.KeyChar == 'E')
            {
                return; //valid key
            }
            else if (e.KeyChar == ',')
            {
                // A comma becomes a period, so typing "3,5" gives "3.5".
                e.KeyChar = '.';
                return;
            }
            e.Handled = true; //invalid character
        }

        /// <summary>
        /// AcceptButton is cleared while the search box has focus and restored when it leaves, so
        /// Return runs the search instead of OK.
        /// </summary>
        private void _tbSearch_Enter(object sender, EventArgs e)
        {
            this.AcceptButton = null;
        }

        private void _tbSearch_Leave(object sender, EventArgs e)
        {
            this.AcceptButton = _btOK;
        }

        /// <summary>
        /// The same rule applies to the description box, so Return adds a new line there instead of
        /// closing the dialog.
        /// </summary>
        private void _tbDesc_Enter(object sender, EventArgs e)
        {
            this.AcceptButton = null;
        }

        private void _tbDesc_Leave(object sender, EventArgs e)
        {
            this.AcceptButton = _btOK;
        }

        #region Windows Form Designer generated code
        protected override void Dispose(bool disposing)
		{
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // Make sure that the base gets disposed too.
            base.Dispose(disposing);
        }
		
		/// <summary>
		/// The custom tab's controls are bound to CustomSignalModel properties with
		/// OnPropertyChanged, so every edit updates the model and its Error at once. The error
		/// provider shows errors from the same binding source. The SPN field allows 0 to
		/// 4294967295, and the length field allows 1 to 1785.
		/// </summary>
		private void InitializeComponent() 
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddSignalDialog));
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this._btReset = new System.Windows.Forms.Button();
            this._tbSearch = new System.Windows.Forms.TextBox();
            this._lblSearch = new System.Windows.Forms.Label();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this._SignalTreeTable = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._Description = new System.Windows.Forms.RichTextBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label10 = new System.Windows.Forms.Label();
            this._chkConversion = new System.Windows.Forms.CheckBox();
            this._AddSignalBinding = new System.Windows.Forms.BindingSource(this.components);
            this.label9 = new System.Windows.Forms.Label();
            this._tbUnit = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this._cbByteOrder = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this._cbDatatype = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this._tbOffset = new System.Windows.Forms.TextBox();
            this._tbScaling = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this._numSPN = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this._tbName = new System.Windows.Forms.TextBox();
            this._numLength = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this._tbDesc = new System.Windows.Forms.RichTextBox();
            this._btCancel = new System.Windows.Forms.Button();
            this._btOK = new System.Windows.Forms.Button();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._AddSignalBinding)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numSPN)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numLength)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Selected += new System.Windows.Forms.TabControlEventHandler(this._tabControl_Selected);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this._btReset);
            this.tabPage1.Controls.Add(this._tbSearch);
            this.tabPage1.Controls.Add(this._lblSearch);
            this.tabPage1.Controls.Add(this.splitContainer1);
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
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
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this._SignalTreeTable);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this._Description);
            // 
            // _SignalTreeTable
            // 
            resources.ApplyResources(this._SignalTreeTable, "_SignalTreeTable");
            this._SignalTreeTable.BackColor = System.Drawing.SystemColors.Window;
            this._SignalTreeTable.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._SignalTreeTable.CausesValidation = false;
            this._SignalTreeTable.DoNotShrinkColumnsAutomatically = false;
            this._SignalTreeTable.GridLines = true;
            this._SignalTreeTable.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._SignalTreeTable.HideSelection = true;
            this._SignalTreeTable.ImmediateEdit = false;
            this._SignalTreeTable.Indent = 20;
            this._SignalTreeTable.KeepColumnWidthsAdjusted = false;
            this._SignalTreeTable.Model = null;
            this._SignalTreeTable.MultiSelect = true;
            this._SignalTreeTable.Name = "_SignalTreeTable";
            this._SignalTreeTable.OpenEditOnDblClk = false;
            this._SignalTreeTable.ReadOnly = false;
            this._SignalTreeTable.Scrollable = true;
            this._SignalTreeTable.ShowLines = true;
            this._SignalTreeTable.ShowPlusMinus = true;
            this._SignalTreeTable.ShowRootLines = true;
            this._SignalTreeTable.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.SignalTreeTable_ColumnClick);
            this._SignalTreeTable.SelectionChanged += new System.EventHandler(this.SignalTreeTable_SelectionChanged);
            this._SignalTreeTable.Load += new System.EventHandler(this._PGTreeTable_Load);
            // 
            // _Description
            // 
            resources.ApplyResources(this._Description, "_Description");
            this._Description.Name = "_Description";
            this._Description.ReadOnly = true;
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
            this.groupBox2.Controls.Add(this.label10);
            this.groupBox2.Controls.Add(this._chkConversion);
            this.groupBox2.Controls.Add(this.label9);
            this.groupBox2.Controls.Add(this._tbUnit);
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.Controls.Add(this._cbByteOrder);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this._cbDatatype);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this._tbOffset);
            this.groupBox2.Controls.Add(this._tbScaling);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // _chkConversion
            // 
            resources.ApplyResources(this._chkConversion, "_chkConversion");
            this._chkConversion.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this._AddSignalBinding, "Conversion", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._chkConversion.Name = "_chkConversion";
            this._chkConversion.UseVisualStyleBackColor = true;
            // 
            // _AddSignalBinding
            // 
            this._AddSignalBinding.DataSource = typeof(CustomSignalModel);
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // _tbUnit
            // 
            this._tbUnit.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._AddSignalBinding, "Unit", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._tbUnit, "_tbUnit");
            this._tbUnit.Name = "_tbUnit";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // _cbByteOrder
            // 
            this._cbByteOrder.DataBindings.Add(new System.Windows.Forms.Binding("SelectedValue", this._AddSignalBinding, "BigEndian", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._cbByteOrder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbByteOrder.FormattingEnabled = true;
            resources.ApplyResources(this._cbByteOrder, "_cbByteOrder");
            this._cbByteOrder.Name = "_cbByteOrder";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // _cbDatatype
            // 
            this._cbDatatype.DataBindings.Add(new System.Windows.Forms.Binding("SelectedValue", this._AddSignalBinding, "DataType", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._cbDatatype.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbDatatype.FormattingEnabled = true;
            resources.ApplyResources(this._cbDatatype, "_cbDatatype");
            this._cbDatatype.Name = "_cbDatatype";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // _tbOffset
            // 
            this._tbOffset.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._AddSignalBinding, "Offset", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._tbOffset, "_tbOffset");
            this._tbOffset.Name = "_tbOffset";
            this._tbOffset.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.DoubleValue_KeyPress);
            // 
            // _tbScaling
            // 
            this._tbScaling.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._AddSignalBinding, "Scaling", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._tbScaling, "_tbScaling");
            this._tbScaling.Name = "_tbScaling";
            this._tbScaling.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.DoubleValue_KeyPress);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this._numSPN);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this._tbName);
            this.groupBox1.Controls.Add(this._numLength);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this._tbDesc);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _numSPN
            // 
            this._numSPN.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._AddSignalBinding, "SPN", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._numSPN, "_numSPN");
            this._numSPN.Maximum = new decimal(new int[] {
            -1,
            0,
            0,
            0});
            this._numSPN.Name = "_numSPN";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // _tbName
            // 
            this._tbName.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._AddSignalBinding, "Name", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._tbName, "_tbName");
            this._tbName.Name = "_tbName";
            // 
            // _numLength
            // 
            this._numLength.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._AddSignalBinding, "BitSize", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._numLength, "_numLength");
            this._numLength.Maximum = new decimal(new int[] {
            1785,
            0,
            0,
            0});
            this._numLength.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numLength.Name = "_numLength";
            this._numLength.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _tbDesc
            // 
            resources.ApplyResources(this._tbDesc, "_tbDesc");
            this._tbDesc.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._AddSignalBinding, "Description", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._tbDesc.Name = "_tbDesc";
            this._tbDesc.Enter += new System.EventHandler(this._tbDesc_Enter);
            this._tbDesc.Leave += new System.EventHandler(this._tbDesc_Leave);
            // 
            // _btCancel
            // 
            resources.ApplyResources(this._btCancel, "_btCancel");
            this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btCancel.Name = "_btCancel";
            this._btCancel.UseVisualStyleBackColor = true;
            // 
            // _btOK
            // 
            resources.ApplyResources(this._btOK, "_btOK");
            this._btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btOK.Name = "_btOK";
            this._btOK.UseVisualStyleBackColor = true;
            this._btOK.Click += new System.EventHandler(this._btOK_Click);
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            this._errorProvider.DataSource = this._AddSignalBinding;
            // 
            // AddSignalDialog
            // 
            this.AcceptButton = this._btOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._btCancel);
            this.Controls.Add(this._btOK);
            this.Controls.Add(this.tabControl1);
            this.Name = "AddSignalDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.AddSignalDialog_FormClosed);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._AddSignalBinding)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numSPN)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numLength)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private IContainer components;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private SplitContainer splitContainer1;
        private Button _btReset;
        private TextBox _tbSearch;
        private Label _lblSearch;
        private Button _btCancel;
        private Button _btOK;
        private TreeTableView _SignalTreeTable;
        private RichTextBox _Description;
        private Label label1;
        private NumericUpDown _numSPN;
        private Label label4;
        private NumericUpDown _numLength;
        private RichTextBox _tbDesc;
        private Label label3;
        private TextBox _tbName;
        private Label label2;
        private GroupBox groupBox2;
        private Label label7;
        private ComboBox _cbDatatype;
        private Label label6;
        private Label label5;
        private TextBox _tbOffset;
        private TextBox _tbScaling;
        private GroupBox groupBox1;
        private Label label9;
        private TextBox _tbUnit;
        private Label label8;
        private ComboBox _cbByteOrder;
        private Label label10;
        private CheckBox _chkConversion;
        private BindingSource _AddSignalBinding;
        private ErrorProvider _errorProvider;
    }

    /// <summary>
    /// A flat two-column model (SPN, Name) that puts every signal under the root and remembers the
    /// last sort column and direction.
    /// </summary>
    internal class SignalSelectModel : AbstractTreeTableModel
    {
        TreeTableView _view;
        public SignalSelectModel(TreeTableView view)
        {
            _view = view;
            // The column order must match SignalNode.COLUMN_ID (0) and COLUMN_NAME (1), which
            // GetValue and SignalComparer rely on.
            base.UnderlyingModel.AddColumn(Strings.SPN, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            base.UnderlyingModel.AddColumn(Strings.Name, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
        }

        /// <summary>
        /// Adds a Signal node to the root node of the underlying TreeTable Model.
        /// </summary>
        public SignalNode AddSignalNode(Signal item)
        {
            SignalNode _childItem = new SignalNode(item, this);
            base.UnderlyingModel.AddRootNode(_childItem);
            return _childItem;
        }

        public TreeTableView View
        {
            get { return _view; }
        }

        private int _iSortedColumn;
        private bool _bAscending = true;
        /// <summary>
        /// Clicking the same column again reverses the order, and a new column starts ascending.
        /// Because the state starts at column 0 ascending, the first click on SPN sorts descending.
        /// </summary>
        public void SortByColumn(int iColumnIndex)
        {
            if (_iSortedColumn == iColumnIndex)
            {
                _bAscending = !_bAscending;
            }
            else
            {
                _bAscending = true;
            }
            // The sort uses the comparer on the root's children.
            base.UnderlyingModel.Sort(base.UnderlyingModel.Sentinel, false, new SignalComparer(iColumnIndex, _bAscending));

            _iSortedColumn = iColumnIndex;
        }
    }

    /// <summary>
    /// A read-only leaf node that wraps one Signal. It has no children or parent, and its edit and
    /// swap calls do nothing.
    /// </summary>
    internal class SignalNode : ITreeTableNode
    {
        private Signal _node;
        private SignalSelectModel _model;
        public const int COLUMN_ID = 0;
        public const int COLUMN_NAME = 1;

        public SignalNode(Signal item, SignalSelectModel model)
        {
            _node = item;
            _model = model;
        }

        public Signal ItemData
        {
            get { return _node; }
        }
        #region ITreeTableNode Members

        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public int GetIndex(ITreeTableNode node)
        {
            return 0;
        }

        /// <summary>
        /// Column 0 gives the SPN as text and column 1 the name; any other index throws.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    return _node.uiSPN.ToString();
                case 1:
                    return _node.sName;
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            //no edit!
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            //no sorting!
        }

        #endregion

    }

    /// <summary>
    /// Compares two SignalNode rows by SPN or name, and reverses the result for descending order.
    /// </summary>
    internal class SignalComparer : System.Collections.IComparer
    {
        private int _iColumn;
        private bool _bAscending;
        public SignalComparer(int iColumnIndex, bool bAscending)
        {
            _iColumn = iColumnIndex;
            _bAscending = bAscending;
        }
        public int Compare(object x, object y)
        {
            // The same reference returns 0 before the casts. A non-SignalNode argument makes the
            // cast throw.
            if (x == y)
                return 0;
            SignalNode xnode = (SignalNode)x;
            SignalNode ynode = (SignalNode)y;
            switch (_iColumn)
            {
                case SignalNode.COLUMN_ID:
                    if (_bAscending)
                    {
                        return xnode.ItemData.uiSPN.CompareTo(ynode.ItemData.uiSPN);
                    }
                    else
                    {
                        return xnode.ItemData.uiSPN.CompareTo(ynode.ItemData.uiSPN) * -1;
                    }
                case SignalNode.COLUMN_NAME:
                    if (_bAscending)
                    {
                        // String.Compare is culture-sensitive and puts a null name before any
                        // non-null one.
                        return String.Compare(xnode.ItemData.sName, ynode.ItemData.sName);
                    }
                    else
                    {
                        return String.Compare(xnode.ItemData.sName, ynode.ItemData.sName) * -1;
                    }
                default:
                    // An unknown column makes every pair compare as equal.
                    return 0;
            }
        }
    }
}
