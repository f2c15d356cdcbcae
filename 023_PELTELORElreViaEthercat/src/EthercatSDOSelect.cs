/*
 * Shows a dialog for picking an object dictionary entry by index and subindex from a tree, then
 * editing its name, bit length, data type and value. LoadXMLFile builds the tree model from the
 * helper's object directory and keeps only entries that pass the mappable and writable filters.
 * One SetFormData overload then seeds the controls from a PDO entry or an SDO item. Selecting a
 * node copies its data into the controls, and the checkbox, combo and length handlers keep
 * _stDatatype, the value range and control visibility in step. OK checks the text input, sets the
 * result and records the tree selection in _selectedNodes, which the array GetFormData overloads
 * read.
 */
namespace PELTELOR.ElreVia.Ethercat
{
	#region using
	using System;
	using System.Collections;
    using System.Collections.Generic;
	using System.Drawing;
	using System.IO.IsolatedStorage;
	using System.Reflection;
	using System.ComponentModel;
	using System.Windows.Forms;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.Core.OnlineHelp;
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.Controls.Collections;
    using PELTELOR.ElreVia.Controls;
    using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.Ethercat.Controls;
	#endregion

	[AssociatedOnlineHelpTopic( "core_EtherCAT_Configuration_Editor.chm::/_ecat_edt_slave_start_parameter.htm")]
	[AssociatedOnlineHelpTopic( "core_EtherCAT_Configuration_Editor.chm::/startup_parameters.htm")]
	public class EthercatSDOSelect : Form
	{
		#region Member Variables

		private TreeTableView _parametersTree;
		private Button _btOK;
		private Button _btCancel;
		private Label _lblIndex;
		private Label _lblSubIndex;
		private Label _lblValue;
		private NumericUpDownWarning _numIndex;
		private NumericUpDownWarning _numSubIndex;
		private NumericUpDownWarning _numValue;
		private NumericUpDownWarning _numLength;
		private Label _lblLength;
		private TextBox _tbName;
		private Label label3;
		private ComboBox _comboDataType;
		private Label label4;
		private ComboBox _cbEnum;
		private CheckBox _ckbCompleteAccess;
		private TextBox _tbCompleteAccess;
		private ErrorProvider errorProvider1;
		private CheckBox _ckbByteArray;
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Tree model; LoadXMLFile replaces it on each call, so nodes from a previous load are
		/// dropped.
		/// </summary>
		private EthercatSDOSelectModel _model;
		/// <summary>
		/// True selects PDO mode: data type combo shown, value hidden, length step 1. False selects
		/// SDO mode: value shown, length stepped and aligned to 8 bits.
		/// </summary>
		private bool _bPDOMappable;
		/// <summary>
		/// Object directory from the helper; each element is an ArrayList of SDOITEMs for one
		/// object, and its element 0 is used as the object's root node.
		/// </summary>
		private ArrayList _sdoarray;
		/// <summary>
		/// Current data type text, kept in step by the combo, selection and checkbox handlers; an
		/// empty value makes CalcValueMinMax derive the range from the bit length.
		/// </summary>
		private string _stDatatype = "";
		/// <summary>
		/// Default value of the last selected node; GetFormData(SDOITEM) writes it back as
		/// sDefault.
		/// </summary>
		private string _stDefault = "";
		/// <summary>
		/// While true, LoadXMLFile and the selection handler accept only writable entries;
		/// SetFormData(PDOITEMENTRY, ...) overwrites it, so calling that before LoadXMLFile changes
		/// the tree filter.
		/// </summary>
		private bool _bReceivePDO = true;
		/// <summary>
		/// Enum value-to-text map; keys are cast to int when matched against the numeric value, and
		/// the SortedList keeps combo entries in key order.
		/// </summary>
		private SortedList _htEnum = new SortedList();

        /// <summary>
        /// Snapshot of the selected model nodes taken in _btOK_Click; GetSelectedNode(int),
        /// GetNumberSelected and the array GetFormData overloads read only this, not the live tree.
        /// </summary>
        private LList<SDOSelectNode> _selectedNodes = new LList<SDOSelectNode>();

		#endregion // Member Variables

		#region Constructors

		public EthercatSDOSelect()
		{
			InitializeComponent();
		}

		#endregion // Constructors

		/// <summary>
        /// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		#region InitializeComponent

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EthercatSDOSelect));
            this._parametersTree = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._btOK = new System.Windows.Forms.Button();
            this._btCancel = new System.Windows.Forms.Button();
            this._lblIndex = new System.Windows.Forms.Label();
            this._lblSubIndex = new System.Windows.Forms.Label();
            this._lblValue = new System.Windows.Forms.Label();
            this._numIndex = new PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning();
            this._numSubIndex = new PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning();
            this._numValue = new PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning();
            this._numLength = new PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning();
            this._lblLength = new System.Windows.Forms.Label();
            this._tbName = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this._comboDataType = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this._cbEnum = new System.Windows.Forms.ComboBox();
            this._ckbCompleteAccess = new System.Windows.Forms.CheckBox();
            this._tbCompleteAccess = new System.Windows.Forms.TextBox();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this._ckbByteArray = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this._numIndex)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numSubIndex)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numLength)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // _parametersTree
            // 
            this._parametersTree.AllowColumnReorder = false;
            resources.ApplyResources(this._parametersTree, "_parametersTree");
            this._parametersTree.AutoRestoreSelection = false;
            this._parametersTree.BackColor = System.Drawing.SystemColors.Window;
            this._parametersTree.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._parametersTree.DoNotShrinkColumnsAutomatically = false;
            this._parametersTree.ForceFocusOnClick = false;
            this._parametersTree.GridLines = true;
            this._parametersTree.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._parametersTree.HideSelection = false;
            this._parametersTree.ImmediateEdit = true;
            this._parametersTree.Indent = 20;
            this._parametersTree.KeepColumnWidthsAdjusted = false;
            this._parametersTree.Model = null;
            this._parametersTree.MultiSelect = false;
            this._parametersTree.Name = "_parametersTree";
            this._parametersTree.NoSearchStrings = false;
            this._parametersTree.OnlyWhenFocused = false;
            this._parametersTree.OpenEditOnDblClk = true;
            this._parametersTree.ReadOnly = false;
            this._parametersTree.Scrollable = true;
            this._parametersTree.ShowLines = true;
            this._parametersTree.ShowPlusMinus = true;
            this._parametersTree.ShowRootLines = true;
            this._parametersTree.ToggleOnDblClk = false;
            this._parametersTree.SelectionChanged += new System.EventHandler(this.OnTreeTableViewSelectionChanged);
            // 
            // _btOK
            // 
            resources.ApplyResources(this._btOK, "_btOK");
            this._btOK.Name = "_btOK";
            this._btOK.Click += new System.EventHandler(this._btOK_Click);
            // 
            // _btCancel
            // 
            resources.ApplyResources(this._btCancel, "_btCancel");
            this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btCancel.Name = "_btCancel";
            // 
            // _lblIndex
            // 
            resources.ApplyResources(this._lblIndex, "_lblIndex");
            this._lblIndex.Name = "_lblIndex";
            // 
            // _lblSubIndex
            // 
            resources.ApplyResources(this._lblSubIndex, "_lblSubIndex");
            this._lblSubIndex.Name = "_lblSubIndex";
            // 
            // _lblValue
            // 
            resources.ApplyResources(this._lblValue, "_lblValue");
            this._lblValue.Name = "_lblValue";
            // 
            // _numIndex
            // 
            resources.ApplyResources(this._numIndex, "_numIndex");
            this._numIndex.Hexadecimal = true;
            this._numIndex.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this._numIndex.Name = "_numIndex";
            // 
            // _numSubIndex
            // 
            resources.ApplyResources(this._numSubIndex, "_numSubIndex");
            this._numSubIndex.Hexadecimal = true;
            this._numSubIndex.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this._numSubIndex.Name = "_numSubIndex";
            // 
            // _numValue
            // 
            resources.ApplyResources(this._numValue, "_numValue");
            this._numValue.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this._numValue.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
            this._numValue.Minimum = new decimal(new int[] {
            -2147483648,
            0,
            0,
            -2147483648});
            this._numValue.Name = "_numValue";
            this._numValue.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._numValue_KeyPress);
            // 
            // _numLength
            // 
            resources.ApplyResources(this._numLength, "_numLength");
            this._numLength.Maximum = new decimal(new int[] {
            64,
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
            this._numLength.ValueChanged += new System.EventHandler(this._numLength_ValueChanged);
            // 
            // _lblLength
            // 
            resources.ApplyResources(this._lblLength, "_lblLength");
            this._lblLength.Name = "_lblLength";
            // 
            // _tbName
            // 
            resources.ApplyResources(this._tbName, "_tbName");
            this._tbName.Name = "_tbName";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _comboDataType
            // 
            resources.ApplyResources(this._comboDataType, "_comboDataType");
            this._comboDataType.Name = "_comboDataType";
            this._comboDataType.SelectedIndexChanged += new System.EventHandler(this._comboDataType_SelectedIndexChanged);
            this._comboDataType.TextChanged += new System.EventHandler(this._comboDataType_TextChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // _cbEnum
            // 
            resources.ApplyResources(this._cbEnum, "_cbEnum");
            this._cbEnum.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbEnum.FormattingEnabled = true;
            this._cbEnum.Name = "_cbEnum";
            this._cbEnum.SelectedIndexChanged += new System.EventHandler(this._cbEnum_SelectedIndexChanged);
            // 
            // _ckbCompleteAccess
            // 
            resources.ApplyResources(this._ckbCompleteAccess, "_ckbCompleteAccess");
            this._ckbCompleteAccess.Name = "_ckbCompleteAccess";
            this._ckbCompleteAccess.UseVisualStyleBackColor = true;
            this._ckbCompleteAccess.CheckedChanged += new System.EventHandler(this.checkbox_CheckedChanged);
            // 
            // _tbCompleteAccess
            // 
            resources.ApplyResources(this._tbCompleteAccess, "_tbCompleteAccess");
            this._tbCompleteAccess.Name = "_tbCompleteAccess";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // _ckbByteArray
            // 
            resources.ApplyResources(this._ckbByteArray, "_ckbByteArray");
            this._ckbByteArray.Name = "_ckbByteArray";
            this._ckbByteArray.UseVisualStyleBackColor = true;
            this._ckbByteArray.CheckedChanged += new System.EventHandler(this.checkbox_CheckedChanged);
            // 
            // EthercatSDOSelect
            // 
            this.AcceptButton = this._btOK;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this._btCancel;
            this.ControlBox = false;
            this.Controls.Add(this._ckbByteArray);
            this.Controls.Add(this._ckbCompleteAccess);
            this.Controls.Add(this._comboDataType);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this._tbName);
            this.Controls.Add(this._numLength);
            this.Controls.Add(this._lblLength);
            this.Controls.Add(this._numValue);
            this.Controls.Add(this._numSubIndex);
            this.Controls.Add(this._numIndex);
            this.Controls.Add(this._lblValue);
            this.Controls.Add(this._lblSubIndex);
            this.Controls.Add(this._lblIndex);
            this.Controls.Add(this._btCancel);
            this.Controls.Add(this._btOK);
            this.Controls.Add(this._parametersTree);
            this.Controls.Add(this._cbEnum);
            this.Controls.Add(this._tbCompleteAccess);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EthercatSDOSelect";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this._numIndex)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numSubIndex)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numLength)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion // InitializeComponent

		#endregion // Windows Form Designer generated code

		#region Member Functions

		#region LoadXMLFile

		/// <summary>
		/// Lies die XML-Datei und speichert alle PDOs in die ObjektListe.
		/// </summary>
		public void LoadXMLFile(XMLFileHelper helper, bool bPDOMappable)
		{
			// The model is attached before filling so the tree shows the nodes that are added.
			_model = new EthercatSDOSelectModel(this._parametersTree, false);
			this._parametersTree.Model = _model;

			_sdoarray = helper.CreateObjectDirectoryFromXML();
			// A null directory returns early, before the mode and visibility settings at the end
			// are applied.
			if (_sdoarray == null)
			{
                return;
			}

			if (_sdoarray.Count == 0) // second try with the eds-file
			{
				// Used only when the XML source yields an empty list; a null result here also
				// aborts the load.
				_sdoarray = helper.CreateObjectDirectoryFromEDS();

				if (_sdoarray == null)
				{
					return;
                }
            }
			
			for (int i=0; i<_sdoarray.Count; i++)
			{
				ArrayList Object = (ArrayList) _sdoarray[i];
				if (Object.Count > 0)
				{
					SDOSelectNode rootNode = null;
					for (int j=0; j<Object.Count; j++)
					{
						SDOITEM item = (SDOITEM)Object[j];
						// An item passes if it is mappable or the mappable filter is off, and then
						// if it is writable or _bReceivePDO is false.
						if ( item.bIsMappable || !bPDOMappable )
						{
							if ( !_bReceivePDO || item.bIsWritable )
							{
								// The root is added when element 0 passes the filter; otherwise it
								// is added lazily with the first accepted child. Example: a
								// read-only root with a writable subindex 1 and _bReceivePDO true
								// gets its root added at j = 1, followed by the child.
								if (j == 0)
								{
									rootNode = _model.AddSDORootNode((SDOITEM)Object[0]);
								}
								else
								{
									if (rootNode == null)
									{
										rootNode = _model.AddSDORootNode((SDOITEM)Object[0]);
									}
									if (rootNode != null)
									{
										_model.AddSDOChild((SDOITEM)Object[j],rootNode);
									}
								}
							}
						}
					}
				}
			}

			// Sorting uses SDOSourceComparer and is skipped when the directory is empty.
			if (_sdoarray.Count > 0)
			{
				_model.Sort(null, true, new SDOSourceComparer());
			}

			_model.AdjustColumnWidths();
			_bPDOMappable = bPDOMappable;
	
			// PDO mode hides the value and enum fields and steps the length by single bits; SDO
			// mode shows the value and steps the length by whole bytes.
			if( _bPDOMappable)
			{
				_numValue.Visible = false;
				_lblValue.Visible = false;
				_numLength.Visible = true;
				_lblLength.Visible = true;
				_numLength.Increment = 1;
				_cbEnum.Visible = false;
			}
			else
			{
				_numValue.Visible = true;
				_lblValue.Visible = true;
				_numLength.Visible = true;
				_numLength.Increment = 8;
				_lblLength.Visible = true;
				_cbEnum.Visible = false;
			}
		}

		#endregion // LoadXMLFile

		#region GetSelectedNode

		/// <summary>
		/// Reads the live tree. Returns the first selected node, or null when nothing is selected
		/// or the model node is not an SDOSelectNode.
		/// </summary>
		private SDOSelectNode GetSelectedNode()
		{
			if( this._parametersTree.SelectedNodes.Count == 0)
			{
				return null;
			}

			TreeTableViewNode ttNode = this._parametersTree.SelectedNodes[0];
			return _parametersTree.GetModelNode(ttNode) as SDOSelectNode;
		}

		/// <summary>
		/// Reads the snapshot from the last OK click and returns null for an index at or past its
		/// end.
		/// </summary>
		private SDOSelectNode GetSelectedNode(int iIndex)
		{
			if( iIndex >= _selectedNodes.Count)
			{
				return null;
			}

            return _selectedNodes[iIndex];
		}

		/// <summary>
		/// Gets number of selected lines
		/// </summary>
		/// <returns></returns>
		public int GetNumberSelected()
		{
			// Zero until OK has been clicked at least once, because the snapshot is filled only
			// there.
			return this._selectedNodes.Count;
		}

		#endregion // GetSelectedNode

		#region SetFormData

		#region SetFormData (Entry)

		public void SetFormData(PDOITEMENTRY entry, bool bReceivePDO) 
		{
			// Forces PDO mode, so later selections show the data type combo and hide the value
			// field.
			this._bPDOMappable = true;

			this._parametersTree.MultiSelect = true;
			this._numIndex.Minimum			= 0;
			this._numIndex.Maximum			= 65535;
			this._numIndex.Increment		= 1;
			this._numSubIndex.Minimum		= 0;
			this._numSubIndex.Maximum		= 255;
			this._numSubIndex.Increment		= 1;
			this._numLength.Increment		= 1;
			this._numValue.Minimum			= int.MinValue;
			this._numValue.Maximum			= int.MaxValue;
			this._numValue.Increment		= 100;
			this._numValue.Visible			= false;
			this._lblValue.Visible			= false;
			this._cbEnum.Visible			= false;
			this._ckbCompleteAccess.Visible = false;
			this._tbCompleteAccess.Visible	= false;
			this._ckbByteArray.Visible		= false;

			// 04.04.12 Init wird auch als TX-Variablenselektor verwendet, da müssen schreibgeschützte
			//  Variablen versteckt werden
			_bReceivePDO = bReceivePDO;

			// Setting a NumericUpDown Value outside its Minimum and Maximum throws. The empty
			// catch then skips the rest of the block, including the _stDatatype assignment.
			try 
			{ // Initialisierung mit PDO-Eintrag
				this._numIndex.Value	= entry.uiIndex;
				this._numSubIndex.Value = entry.usSubIndex;
				this._tbName.Text		= entry.sName;
				this._numLength.Minimum = 1;
				// The maximum is at least 64 and grows to fit larger entries; for example, uiSize
				// 128 gives a range of 1 to 128. A size of 0 leaves the previous length value.
				this._numLength.Maximum = (entry.uiSize > 64) ? entry.uiSize : 64;
				if (entry.uiSize > 0)
				{
					this._numLength.Value = entry.uiSize;
				}
				this._stDatatype		= entry.sDataType;
			} 
			catch 
			{
			};

			this._comboDataType.Items.Clear();
			this._comboDataType.Items.AddRange(new string[] {"BIT","BOOL","BYTE","INT","UINT","USINT","SINT","DINT","UDINT","LINT","ULINT","LWORD","REAL","LREAL"});

			if (entry.sDataType != null)
			{
				// Selecting an item raises the combo's change handlers, which set _stDatatype and
				// recompute the length from the parsed type size. For example, "UINT" gives 2
				// bytes, which is 16 bits and replaces the entry's size.
				this._comboDataType.SelectedItem = entry.sDataType;
			
				if (this._comboDataType.SelectedItem == null)
				{
					// A type that is not in the fixed list is shown as free text; the TextChanged
					// handler then parses it.
					this._comboDataType.Text = entry.sDataType;
				}
			}
			else
				this._comboDataType.SelectedIndex = 0;
			
			this._comboDataType.Visible = true;
			label4.Visible = true;
		}

        /// <summary>
        /// The data type comes from _stDatatype, which the combo handlers keep equal to the combo
        /// text; numeric values are cast from decimal.
        /// </summary>
        public void GetFormData(PDOITEMENTRY entry)
        {
            entry.uiIndex = (uint)_numIndex.Value;
            entry.usSubIndex = (ushort)_numSubIndex.Value;
            entry.uiSize = (uint)_numLength.Value;
            entry.sName = _tbName.Text;
            entry.sDataType = _stDatatype;
        }

        /// <summary>
        /// Slot i is filled from snapshot node i. Slots past the snapshot stay untouched, and an
        /// exception leaves the array partly filled.
        /// </summary>
        public void GetFormData(PDOITEMENTRY[] entries)
        {
            try
            {
                for (int i = 0; i < entries.Length; i++)
                {
                    SDOSelectNode item = GetSelectedNode(i);
                    if (item != null)
                    {
                        entries[i] = new PDOITEMENTRY();
                        entries[i].uiIndex = item.ItemData.uiIndex;
                        entries[i].usSubIndex = item.ItemData.usSubIndex;
                        entries[i].uiSize = item.ItemData.uiSize;
                        entries[i].sName = item.ItemData.sName;
                        entries[i].sDataType = item.ItemData.sDataType;
                    }
                }
            }
            catch
            {
                
            }
        }

		#endregion // SetFormData (Entry)

		#region SetFormData (SDOItem)

		public void SetFormData(SDOITEM sdoitem, bool bCompleteAccessAvailable)
		{
			// The IEC converter parses the value string as IEC literal text.
			PELTELOR.ElreVia.Core.LanguageModel.IConverterFromIEC converter = ((ILanguageModelManager)APEnvironment.LanguageModelMgr).GetConverterFromIEC();

			this._parametersTree.MultiSelect = true;
			this._numIndex.Minimum = 0;
			this._numIndex.Maximum = 65535;
			this._numIndex.Increment = 1;
			this._numSubIndex.Minimum = 0;
			this._numSubIndex.Maximum = 255;
			this._numSubIndex.Increment = 1;
			this._numLength.Increment = 8;
			this._numValue.Minimum = int.MinValue;
			this._numValue.Maximum = int.MaxValue;
			this._numValue.Increment = 100;

			// The complete access checkbox appears only when the caller reports support for it.
			this._ckbCompleteAccess.Visible = bCompleteAccessAvailable;

			this._stDatatype = sdoitem.sDataType;

			// fill NumericUpDowns
			try
			{
				this._numIndex.Value = sdoitem.uiIndex;
				this._numSubIndex.Value = sdoitem.usSubIndex;
				this._tbName.Text = sdoitem.sName;
				// The SDO length is clamped to 8 to 32 bits and the clamp is written back into the
				// caller's sdoitem. For example, uiSize 64 becomes 32 on both the item and the
				// control.
				this._numLength.Minimum = 8;
				this._numLength.Maximum = 32;
				if (sdoitem.uiSize < 8)
				{
					sdoitem.uiSize = 8;
				}
				if (sdoitem.uiSize > 32)
				{
					sdoitem.uiSize = 32;
				}
				this._numLength.Value = sdoitem.uiSize;
			}
			catch
			{
				this._numIndex.Value = 0;
				this._numSubIndex.Value = 0;
				this._numLength.Value = 1;
			}

			// The range must match the type before the value is assigned, or the assignment below
			// could throw.
			CalcValueMinMax();

			try 
			{
				this._numValue.Value = 0;

				if( sdoitem.sValue != "")
				{
					// Only INT, DINT, SINT and LINT classes are read as signed; every other class,
					// and an empty type, goes through UInt32. For example, "-5" on an INT item
					// shows -5.
					bool bSignedValue = false;
					if(!string.IsNullOrEmpty(sdoitem.sDataType))
					{
						// Ermitteln, ob vorzeichenbehaftet Wert angezeigt werden muss
						IScanner scanner = ((ILanguageModelManager)APEnvironment.LanguageModelMgr).CreateScanner(sdoitem.sDataType,false,false,false,false);
						ICompiledType type = ((ILanguageModelManager)APEnvironment.LanguageModelMgr).CreateParser(scanner).ParseTypeDeclaration();

						switch (type.Class)
						{
						  case TypeClass.Cls_int:
						  case TypeClass.Cls_dint:
						  case TypeClass.Cls_sint:
						  case TypeClass.Cls_lint:
							  bSignedValue = true;
							  break;
						  default:
							  break;
						}
					}

					if (!bSignedValue)
					{
						// default value was entered unsigned, for example
						uint value;
						ConvertHelper.ConvertToUInt32(converter, sdoitem.sValue, out value);
						this._numValue.Value = value;
					}
					else
					{
						int value;
						ConvertHelper.ConvertToInt32(converter, sdoitem.sValue, out value);
						this._numValue.Value = value;
					}
				}
			}
			catch
			{
				// Zero is assigned only if the current range contains it; otherwise the previous
				// value stays.
				if(_numValue.Maximum >= 0 && _numValue.Minimum <= 0)
				{
					this._numValue.Value = 0;
				}
			}
			
			// if datatype is real the default textbox ist selectable
			bool bRealDataType = sdoitem.sDataType.ToLowerInvariant().Contains("real");
			// if datatype is array the default textbox ist selectable
			bool bArrayDataType = sdoitem.sDataType.ToLowerInvariant().Contains("array");

			// Reading sDataType with ToLowerInvariant requires a non-null data type on the item.
			this._comboDataType.Visible = false;

			if(bArrayDataType)
			{
				this._numLength.Enabled = false;
				// Changing Checked raises CheckedChanged, which runs checkbox_CheckedChanged; an
				// array type keeps its _stDatatype there.
				this._ckbByteArray.Checked = true;
			}
            
			label4.Visible = false;

			// Assigning the list shares the item's object, and GetFormData(SDOITEM) writes the
			// same reference back.
			this._htEnum = sdoitem.htEnumTexts;

			this._ckbCompleteAccess.Checked = sdoitem.bCompleteAccess;
			// The single | evaluates all three operands, but the result is the same as ||. The
			// text box replaces the numeric field for complete access, REAL or array types.
			this._tbCompleteAccess.Visible = this._ckbCompleteAccess.Checked | bRealDataType | bArrayDataType;
			this._tbCompleteAccess.Text = sdoitem.sValue;

			// Enum choices apply only to plain scalar values; otherwise both the numeric field and
			// the enum combo are hidden.
			if( !this._ckbCompleteAccess.Checked && !bRealDataType && !bArrayDataType)
			{
				ShowEnum();
			}
			else
			{
				this._numValue.Visible = false;
				this._cbEnum.Visible = false;
			}
		}

		public void GetFormData(SDOITEM sdoitem)
		{
			sdoitem.uiIndex = (uint)this._numIndex.Value;
			sdoitem.usSubIndex = (ushort)this._numSubIndex.Value;
			// Stores the numeric value as decimal text; the complete access, array and REAL cases
			// below overwrite it with the text box content.
			sdoitem.sValue = this._numValue.Value.ToString();
			sdoitem.sName = this._tbName.Text;
			sdoitem.sDefault = this._stDefault;
			sdoitem.sDataType = this._stDatatype;
			sdoitem.uiSize = (uint)this._numLength.Value;
			sdoitem.htEnumTexts = this._htEnum;
			sdoitem.bCompleteAccess = this._ckbCompleteAccess.Checked;

			// if Datatype is Array or CompleteAccess is checked, take value from m_tbCompleteAccess
			bool blArrayDataType = sdoitem.sDataType.ToLowerInvariant().Contains("array");
			
			if(sdoitem.bCompleteAccess || blArrayDataType)
			{
				sdoitem.sValue = _tbCompleteAccess.Text;

				// The size is 8 bits per comma-separated value. For example, "1,2,3" gives 24, and
				// empty text still splits into one element, giving 8.
				char[] seperator = { ',' };
				string[] sValues = _tbCompleteAccess.Text.Split(seperator);
				sdoitem.uiSize = (uint)(sValues.Length * 8);
			}

			if(_stDatatype.ToLowerInvariant().Contains("real"))
			{
				// REAL values come from the text box because the numeric field rejects '.' and
				// ','.
				sdoitem.sValue = _tbCompleteAccess.Text;
			}
		}

		public void GetFormData(SDOITEM[] sdoitem)
		{
            try
            {
                for (int i = 0; i < sdoitem.Length; i++)
                {
                    SDOSelectNode item = GetSelectedNode(i);
                    if (item != null)
                    {
                        // The value is seeded from the default, so the new items start at their
                        // dictionary defaults.
                        sdoitem[i] = new SDOITEM();
                        sdoitem[i].uiIndex = item.ItemData.uiIndex;
                        sdoitem[i].usSubIndex = item.ItemData.usSubIndex;

                        // tbsa125551 has to be byte-aligned
                        sdoitem[i].uiSize = (item.ItemData.uiSize + 7) / 8 * 8;
                        sdoitem[i].sName = item.ItemData.sName;
                        sdoitem[i].sDataType = item.ItemData.sDataType;
                        sdoitem[i].sDefault = item.ItemData.sDefault;
                        sdoitem[i].sValue = item.ItemData.sDefault;
                        sdoitem[i].htEnumTexts = item.ItemData.htEnumTexts;
                        sdoitem[i].bCompleteAccess = item.ItemData.bCompleteAccess;
                    }
                }
            }
            catch
            { }
		}

		#endregion // SetFormData (SDOItem)

		#endregion // SetFormData

		#region OnTreeTableViewSelectionChanged

		private void OnTreeTableViewSelectionChanged(object sender, System.EventArgs e)
		{
			// Read before the branch. It is also used with several nodes selected, so the first
			// node's data still loads into the disabled controls below.
			SDOSelectNode selectedNode = GetSelectedNode();
			if (this._parametersTree.SelectedNodes.Count > 1)
			{
				_numIndex.Enabled = false;
				_numSubIndex.Enabled = false;
				_numValue.Enabled = false;
				_tbName.Enabled = false;
				_numLength.Enabled = false;
				_comboDataType.Enabled = false;
			}
			else
			{
				// For a single selection, complete access is reset and the edit fields are
				// enabled. Unchecking raises checkbox_CheckedChanged, which recomputes visibility.
				this._tbCompleteAccess.Visible		= false;
				this._ckbCompleteAccess.Checked		= false;
				this._numIndex.Enabled				= true;
				this._numSubIndex.Enabled			= true;
				this._tbName.Enabled				= true;
				this._numLength.Enabled				= true;

				// The mode decides which of the data type combo and the value field is shown.
				if(this._bPDOMappable)
				{
					this._comboDataType.Enabled		= true;
					this._comboDataType.Visible		= true;
					this._numValue.Enabled			= false;
					this._numValue.Visible			= false;
				}
				else
				{
					this._numValue.Enabled			= true;
					this._numValue.Visible			= true;
					this._comboDataType.Enabled		= false;
					this._comboDataType.Visible		= false;
				}
				if (selectedNode != null && selectedNode.ItemData.sDataType.ToLowerInvariant().Contains("array"))
				{
					// Changing Checked raises checkbox_CheckedChanged, which swaps _stDatatype
					// between the byte array type and empty.
					this._ckbByteArray.Checked = true;
				}
				else
				{
					this._ckbByteArray.Checked = false;
				}
			}

			// A node loads if _bReceivePDO is false, or if it is writable and either mappable or
			// SDO mode is active.
			if((selectedNode != null) && (!_bReceivePDO || (selectedNode.ItemData.bIsWritable && (selectedNode.ItemData.bIsMappable || !this._bPDOMappable)) ))  // TX-VarSelektor nur beschreibbare Var., RX-VarSelektor alle!
			{
				PELTELOR.ElreVia.Core.LanguageModel.IConverterFromIEC converter = ((ILanguageModelManager)APEnvironment.LanguageModelMgr).GetConverterFromIEC();

				// A typed entry of size 0 shows an error and stops, leaving the controls as
				// already reset above.
				if(selectedNode.ItemData.uiSize == 0 && selectedNode.ItemData.sDataType != "")
				{
					APEnvironment.MessageService.Error(Strings.UnsupportedDatatype, "UnsupportedDatatype");
					return;
				}

				this._numIndex.Value				= selectedNode.ItemData.uiIndex;
				this._numSubIndex.Value				= selectedNode.ItemData.usSubIndex;
				// The size is clamped into the length control's range. For example, with a range
				// of 1 to 64, a size of 128 shows 64 and a size of 0 shows 1.
				if( selectedNode.ItemData.uiSize >= this._numLength.Minimum && selectedNode.ItemData.uiSize <= this._numLength.Maximum)
				{
					this._numLength.Value			= selectedNode.ItemData.uiSize;
				}
				else if(selectedNode.ItemData.uiSize < this._numLength.Minimum)
				{
					this._numLength.Value			= this._numLength.Minimum;
				}
				else
				{ 
					this._numLength.Value			= this._numLength.Maximum;
				}

				// wenn Real-Datatype oder CompleteAccess vorhanden dann die TB sichtbar
				bool bRealDataType = selectedNode.ItemData.sDataType.ToLowerInvariant().Contains("real");
				bool bArrayDataType = selectedNode.ItemData.sDataType.ToLowerInvariant().Contains("array");
				this._tbCompleteAccess.Visible	= bRealDataType || selectedNode.ItemData.bCompleteAccess || bArrayDataType;
				// The numeric field is shown only when the text box is hidden and the type is not
				// an array.
				this._numValue.Visible			= !this._tbCompleteAccess.Visible && !bArrayDataType;

				this._tbName.Text					= selectedNode.ItemData.sName;
				this._stDefault						= selectedNode.ItemData.sDefault;
				this._stDatatype					= selectedNode.ItemData.sDataType;
				// Setting SelectedItem can raise the combo handlers, which recompute _stDatatype
				// and the length from the parsed type size.
				this._comboDataType.SelectedItem	= this._stDatatype;
				this._ckbCompleteAccess.Checked		= selectedNode.ItemData.bCompleteAccess;

				// The range is recomputed after the data type and length are settled, so the
				// default value below fits.
				CalcValueMinMax();

				try
				{
					string defVal = this._stDefault;
					// Rewrites an uppercase "0X" hex prefix into the IEC "16#" form the converter
					// reads; for example, "0X1A" becomes "16#1A". Defaults are always parsed as
					// UInt32 here.
					if (defVal.Contains("0X"))
					{
						defVal = defVal.Replace("0X", "16#");
					}
					if( defVal != "")
					{
                        uint value;
						ConvertHelper.ConvertToUInt32(converter, defVal, out value);
						this._numValue.Value = value;
					}
					else
					{
						this._numValue.Value = 0;
					}
				}
				catch
				{
					// Falls back to zero only when the range contains it; otherwise the previous
					// value stays.
					if(_numValue.Maximum >= 0 && _numValue.Minimum <= 0)
					{
						this._numValue.Value = 0;
					}
				}

				this._htEnum = selectedNode.ItemData.htEnumTexts;
				// Enum display is skipped for REAL, complete access and array entries, matching
				// the text box visibility above.
				if( !bRealDataType && !selectedNode.ItemData.bCompleteAccess && !bArrayDataType)
				{
					ShowEnum();
				}
			}
		}
		#endregion // OnTreeTableViewSelectionChanged

		#region CalcValueMinMax

		/// <summary>
		/// Sets the numeric field's range from _stDatatype or, if that is empty, from the bit
		/// length. WinForms moves Value into the new range when Minimum or Maximum change.
		/// </summary>
		private void CalcValueMinMax()
		{
			try
			{
				if(string.IsNullOrEmpty(_stDatatype))
				{
					// With no type, the range covers both signed and unsigned readings of the bit
					// length. For example, 8 bits gives -128 to 255.
					Byte size = (byte)_numLength.Value;
					long unsigned = 1L << size;
					long signed = 1L << (size - 1);
                    _numValue.Maximum = unsigned - 1;
                    _numValue.Minimum = -signed;
				}
				else
				{
					IScanner scanner = ((ILanguageModelManager)APEnvironment.LanguageModelMgr).CreateScanner(_stDatatype,false,false, false,false);
					ICompiledType type = ((ILanguageModelManager)APEnvironment.LanguageModelMgr).CreateParser(scanner).ParseTypeDeclaration();
					// With no ITypeInfo3 available, the range is left unchanged.
					if (((ILanguageModelManager3)APEnvironment.LanguageModelMgr).TypeInfo is ITypeInfo3)
					{
						switch (type.Class)
						{
							case TypeClass.Cls_bool:
								_numValue.Minimum = 0;
								_numValue.Maximum = 1;
								break;
							case TypeClass.Cls_real:
							case TypeClass.Cls_lreal:
								// REAL types get the full decimal range because the value is
								// edited in the text box.
								_numValue.Minimum = decimal.MinValue;
								_numValue.Maximum = decimal.MaxValue;
								break;
							default:
								// Other classes use the language model's range for that class; the
								// high bound is cast through long before becoming decimal.
								_numValue.Maximum = (decimal)(long) ( ((ILanguageModelManager3)APEnvironment.LanguageModelMgr).TypeInfo as ITypeInfo3).GetTypeRangeHigh(type.Class);
								_numValue.Minimum = (decimal) ( ((ILanguageModelManager3)APEnvironment.LanguageModelMgr).TypeInfo as ITypeInfo3).GetTypeRangeLow(type.Class);
								break;
						}
					}
				}
			}
			catch
			{
			}
		}

		#endregion // CalcValueMinMax

		#region ShowEnum Werte ersetzen

		/// <summary>
		/// Swaps the numeric field for the enum combo when enum texts exist.
		/// </summary>
		private void ShowEnum()
		{
			if(this._htEnum != null && this._htEnum.Count > 0)
			{
				this._cbEnum.Visible = true;
				this._numValue.Visible = false;

				// Liste aller DropDown-Einträge aufbauen und Index für aktuellen Wert bestimmen
				int i = 0;
				// Clearing resets the selection. If no key equals the current value, the combo is
				// left with nothing selected.
				this._cbEnum.Items.Clear();
				foreach (DictionaryEntry de in this._htEnum)
				{
					this._cbEnum.Items.Add(de.Value);
					if(((int)de.Key) == _numValue.Value)
					{
						// Setting SelectedIndex raises _cbEnum_SelectedIndexChanged, which writes
						// the matching key back into the numeric field.
						this._cbEnum.SelectedIndex = i;
					}
					i++;
				}
			}
			else
			{
				// An empty map replaces null, so the enum handler can iterate it. In PDO mode the
				// visibility is left as it is.
				this._htEnum = new SortedList();
				if(!this._bPDOMappable)
				{
					this._cbEnum.Visible = false;
					this._numValue.Visible = true;
				}
			}
		}

		#endregion // ShowEnum Werte ersetzen

		#region _numLength_ValueChanged
		private void _numLength_ValueChanged(object sender, System.EventArgs e)
		{
			// Für SDOs: Länge muss Byte-aligned sein
			if(!this._bPDOMappable)
			{
				// In SDO mode the length is rounded down to whole bytes; for example, 13 becomes
				// 8. Setting Value raises this handler again with an aligned value, which changes
				// nothing further.
				int byteLength = (int)_numLength.Value / 8;
				_numLength.Value = byteLength * 8;
			}

			// recalc value min max
			CalcValueMinMax();
		}
		#endregion // _numLength_ValueChanged

		#region _comboDataType_SelectedIndexChanged

		private void _comboDataType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Sets _stDatatype from the selected item, then derives the length from the parsed
			// type.
			_stDatatype = this._comboDataType.SelectedItem.ToString();
			string datatype = _stDatatype.ToUpperInvariant();

			if(datatype == "BOOL")
			{
				// BOOL is stored as a single bit.
				this._numLength.Value = 1;
			}
			else
			{
				try
				{
					PELTELOR.ElreVia.Core.LanguageModel.IScanner scanner = ((ILanguageModelManager)APEnvironment.LanguageModelMgr).CreateScanner(_stDatatype,false,false,false,false);
					PELTELOR.ElreVia.Core.LanguageModel.ICompiledType type = ((ILanguageModelManager)APEnvironment.LanguageModelMgr).CreateParser(scanner).ParseTypeDeclaration();
					// The length is the type size in bytes times 8; for example, DINT gives 4
					// bytes, which is 32 bits. A failed parse, or a value above the length
					// maximum, is caught and keeps the old length.
					this._numLength.Value = type.Size(null)*8;
				}
				catch
				{
				}
			}
		}
		#endregion // _comboDataType_SelectedIndexChanged

		#region _cbEnum_SelectedIndexChanged
		private void _cbEnum_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// NumUpDown belegen, wenn Wert im ComboBox existiert
			foreach (DictionaryEntry de in this._htEnum)
			{
				if((string)de.Value == _cbEnum.Text)
				{
					try
					{
						this._numValue.Value = (int)de.Key;
					}
					catch
					{
					}
				}
			}
		}
		#endregion // _cbEnum_SelectedIndexChanged

		#region checkbox_CheckedChanged
		/// <summary>
		/// Wenn gecheckt, dann vollständiger Zugriff auf SDO-Daten. D.h. die TB für REAL des Editors muss sichtbar sein,
		/// damit man sich die Daten anschauen kann und besser bearbeiten kann.
		/// </summary>
		private void checkbox_CheckedChanged(object sender, System.EventArgs e)
		{
			// if datatype is real the default textbox ist selectable
			bool bRealDataType = _stDatatype.ToLowerInvariant().Contains("real");
			// Shared by both checkboxes. The text box is shown for complete access, REAL or byte
			// array values.
			_tbCompleteAccess.Visible = this._ckbCompleteAccess.Checked | bRealDataType | _ckbByteArray.Checked;
			// The length is fixed while either box is checked, because GetFormData(SDOITEM)
			// derives it from the text box values.
			_numLength.Enabled = !_ckbCompleteAccess.Checked & !_ckbByteArray.Checked;
			this._lblLength.Enabled = !_ckbCompleteAccess.Checked & !_ckbByteArray.Checked;
			this._ckbByteArray.Enabled = !_ckbCompleteAccess.Checked;
			
			// if completeaccess is checked, datatype must be bytearray
			if(_ckbCompleteAccess.Checked)
			{
				// Complete access forces the byte array box on, which runs this handler again with
				// both boxes checked.
				_ckbByteArray.Checked = true;
			}

			if( !this._ckbCompleteAccess.Checked && !bRealDataType && !this._ckbByteArray.Checked)
			{
				ShowEnum();
			}
			else
			{
				this._numValue.Visible = false;
				this._cbEnum.Visible = false;
			}

			if(_ckbByteArray.Checked && !_stDatatype.ToLowerInvariant().Contains("array"))
			{
				// Marks a byte array with a placeholder array type so the array checks elsewhere
				// recognize it.
				this._stDatatype = "ARRAY [0..0] OF BYTE";
			}

			if(!_ckbByteArray.Checked && _stDatatype.ToLowerInvariant().Contains("array"))
			{
				// Unchecking clears the type, so CalcValueMinMax falls back to the bit-length
				// range.
				this._stDatatype = string.Empty;
			}

			// if Checkbox of complete access is checked, there is NO access at specific sub index
			this._numSubIndex.Enabled = !this._ckbCompleteAccess.Checked;
			if(_ckbCompleteAccess.Checked)
			{
				// Complete access addresses the whole object, so the subindex is locked at 0.
				this._numSubIndex.Value = 0;
			}
			this._lblSubIndex.Enabled = !this._ckbCompleteAccess.Checked;
		}
		#endregion // checkbox_CheckedChanged

		#region ButtonOK Clicked
		private void _btOK_Click(object sender, System.EventArgs e)
		{
			bool error = false;

			if(_ckbCompleteAccess.Checked)
			{
				IConverterFromIEC converter = ((ILanguageModelManager)APEnvironment.LanguageModelMgr).GetConverterFromIEC();

				char[] seperator = { ',' };
				// Each comma-separated part must convert to a byte through the IEC converter, or
				// the text box is flagged.
				string [] sValues = this._tbCompleteAccess.Text.Split(seperator);

				if (sValues.Length == 0)
				{
					error = true;
				}

				for(int i = 0; i < sValues.Length; i++)
				{
					string value = sValues[i];
					byte result;
					if (!ConvertHelper.ConvertToByte(converter, value, out result))
					{
                        errorProvider1.SetError(this._tbCompleteAccess, Strings.Error_Value_not_allowed);
						error = true;
					}
				}
			}

			// auch reale Datentypen müssen geprüft werden, um CR + LF zu verhindern.
			double dValue;
            // REAL text is checked only while the text box is visible, using a double conversion.
            if (_stDatatype.ToLowerInvariant().Contains("real") && this._tbCompleteAccess.Visible && !ConvertHelper.ConvertToDouble(((ILanguageModelManager)APEnvironment.LanguageModelMgr).GetConverterFromIEC(), this._tbCompleteAccess.Text, out dValue))
			{
                errorProvider1.SetError(this._tbCompleteAccess, Strings.Error_Value_not_allowed);
				error = true;
			}

			if(!error)
			{
				// On error the dialog stays open with the error marker shown. On success the
				// result is OK.
				this.Close();
				this.DialogResult = DialogResult.OK;
			}

            // The snapshot is retaken on every click, including rejected ones, so it always
            // matches the selection at the last OK press.
            this._selectedNodes.Clear();

            if (this._parametersTree.SelectedNodes != null && this._parametersTree.SelectedNodes.Count > 0)
            {
                for (int i = 0; i < this._parametersTree.SelectedNodes.Count; i++)
                {
                    TreeTableViewNode ttNode = this._parametersTree.SelectedNodes[i];
                    _selectedNodes.Add(_parametersTree.GetModelNode(ttNode) as SDOSelectNode);
                }
            }
		}
		#endregion // ButtonOK Clicked

		#region _comboDataType_TextChanged
		/// <summary>
		/// Runs on typed text as well as on selection, keeping _stDatatype equal to the combo text.
		/// </summary>
		private void _comboDataType_TextChanged(object sender, System.EventArgs e)
		{
			_stDatatype = this._comboDataType.Text;
			string datatype = _stDatatype.ToUpperInvariant();

			if(datatype == "BOOL")
			{
				this._numLength.Value = 1;
			}
			else
			{
				try
				{
					PELTELOR.ElreVia.Core.LanguageModel.IScanner scanner = ((ILanguageModelManager)APEnvironment.LanguageModelMgr).CreateScanner(this._stDatatype,false,false,false,false);
					PELTELOR.ElreVia.Core.LanguageModel.ICompiledType type = ((ILanguageModelManager)APEnvironment.LanguageModelMgr).CreateParser(scanner).ParseTypeDeclaration();
					// Raises the length maximum for types wider than 64 bits and otherwise resets
					// it to 64. For example, a 16-byte type allows 128, and LWORD stays at 64.
					if((type.Size(null)*8) > 64)
					{
						this._numLength.Maximum = type.Size(null)*8;
					}
					else
					{
						this._numLength.Maximum = 64;
					}
					// Assigned after the maximum is adjusted so the parsed size fits; a failed
					// parse keeps the old length.
					this._numLength.Value = type.Size(null)*8;
				}
				catch
				{
				}
			}
		}
		#endregion // _comboDataType_TextChanged

		private void _numValue_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Blocks decimal separators so only integers can be typed; REAL values are entered in
			// the text box instead.
			if (e.KeyChar.Equals('.') || e.KeyChar.Equals(','))
			{
				e.Handled = true;
			}
		}

		#endregion // Member Functions

	} // End Class EthercatSDOSelect

} // End Namespace PELTELOR.ElreVia.Ethercat
