/*
 * Runs a dialog in which the user picks one or more CIP parameters from the device's EDS parameter
 * list, or defines a single generic parameter by hand, and edits its name, data type, bit length,
 * class/instance/attribute path and value. SetFormData must be called before the dialog is shown:
 * it loads parameters and groups from the editor's device and builds the tree through Refill. It
 * then fills the shared _itemholder, either from the tree selection or from the entry passed in.
 * The selection handler, the data type combo, the enum combo and the value text box all write into
 * _itemholder, which the OK click validates and completes. Callers read the result through
 * GetFormData, or through GetFormDataArray when several rows are selected, while the _bUpdate and
 * _bShowActive flags hold back handler side effects during programmatic filling.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;

using PELTELOR.ElreVia.DeviceEditorCIP.Ctrl;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System.Linq;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    /// <summary>
    /// Links the dialog to its topic in the online help.
    /// </summary>
    [AssociatedOnlineHelpTopicAttribute("core_EthernetIP_Configuration_Editor.chm::/_enic_dlg_target_select_parameter.htm")]
    public class ParamSelect : Form
    {        
        #region Members
		
		/// <summary>
		/// Editor whose device supplies the EDS file with parameters and groups; it is set in
		/// SetFormData and Refill depends on it.
		/// </summary>
		private CIPTargetEditorBase _editor;
		/// <summary>
		/// True while SetFormData fills the controls, so that toggling _ckShowGroups there does not
		/// trigger a second Refill from its handler.
		/// </summary>
		private bool _bUpdate = false;
        /// <summary>
        /// True when SetFormData received an existing entry; SelectItemHolder only searches the
        /// tree for a match in that case.
        /// </summary>
        private bool _bEditMode = false;
        /// <summary>
        /// Marks that _itemholder already holds generic data, so checking the generic box keeps it
        /// instead of replacing it with a fresh default parameter.
        /// </summary>
        private bool _bItemHolderIsGeneric = false;

		/// <summary>
		/// Every parameter of the EDS file, replaced in SetFormData; Refill filters it for display.
		/// </summary>
		private List<CIPParameter> _parameters = new List<CIPParameter>();
		private List<CIPParameterGroup> _groups = new List<CIPParameterGroup>();

        /// <summary>
        /// Both tree models are built lazily by Refill and cached, so toggling the groups checkbox
        /// reuses them; SetFormData resets both to null.
        /// </summary>
        private ParamSelectModel _ModelWithGroups = null;
        private ParamSelectModel _ModelWithoutGroups = null;
		
		/// <summary>
		/// The one parameter being edited; every control handler writes into it and GetFormData
		/// hands it out.
		/// </summary>
		private CIPParameter _itemholder = new CIPParameter();

        private bool _bEnableEPATH = true;
        private bool _bValueEnabled = true;
        private bool _bEPATHReadOnly = false;

        /// <summary>
        /// Set by SelectItemHolder while it selects rows, so the selection handler leaves the value
        /// text box alone instead of loading the parameter's default.
        /// </summary>
        private bool _bShowActive = false;

        private System.ComponentModel.IContainer components;
        private PELTELOR.ElreVia.DeviceEditorCIP.Ctrl.ExtendedTreeTableView _parametersTree;
        private System.Windows.Forms.Button _btOK;
        private System.Windows.Forms.Button _btCancel;
        private System.Windows.Forms.Label _lblValue;
        private System.Windows.Forms.NumericUpDown _numLength;
        private System.Windows.Forms.Label _lblLength;
        private System.Windows.Forms.TextBox _tbName;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox _comboDataType;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.NumericUpDown _numClass;
        private System.Windows.Forms.Label _lblClass;
        private System.Windows.Forms.NumericUpDown _numAttribute;
        private System.Windows.Forms.Label _lblAttribute;
        private System.Windows.Forms.NumericUpDown _numInstance;
        private System.Windows.Forms.Label _lblInstance;
        private System.Windows.Forms.ComboBox _cbEnum;
        private System.Windows.Forms.TextBox _tbValue;
        private System.Windows.Forms.CheckBox _ckShowGroups;
        private System.Windows.Forms.CheckBox _ckGenericParameter;

        #endregion

        #region Construction/Destruction

        public ParamSelect()
        {
			this.InitializeComponent();
			
			// The order of these strings is the order of the combo's entries; SelectedItem lookups
			// later compare against these exact spellings.
			_comboDataType.Items.Clear();
            _comboDataType.Items.AddRange(new string[] {    "BOOL", 
                                                            "BYTE",
                                                            "INT",
                                                            "UINT",
                                                            "USINT",
                                                            "SINT",
                                                            "DINT",
                                                            "UDINT",
                                                            "LINT",
                                                            "WORD",
                                                            "DWORD",
                                                            "LWORD",
                                                            "REAL",
                                                            "LREAL"});
        }

        /// <summary>
        /// Sizes each column to its content first, then stretches the columns to the control's
        /// width.
        /// </summary>
        private void AdjustColumnWidths()
        {
            for (int n = 0; n < _parametersTree.Columns.Count; ++n)
                _parametersTree.AdjustColumnWidth(n, true);
            _parametersTree.FitToControl(true, false);
        }

        /// <summary>
        /// Returns the model node of the first selected row, or null when nothing is selected or
        /// that row is a group header.
        /// </summary>
        private ParamSelectNode GetSelectedParamNode()
        {
            if (this._parametersTree.SelectedNodes.Count == 0)
                return null;
            TreeTableViewNode node = this._parametersTree.SelectedNodes[0];

            if (node == null)
                return null;
            ParamSelectNode modelNode = this._parametersTree.GetModelNode(node) as ParamSelectNode;
            
            if(modelNode != null)
            {
                if(modelNode.IsParamGroup)
                    return null;
                return modelNode;
            }
            return null;
        }

        /// <summary>
        /// Same as the overload above for any selection index; an index past the selection count
        /// yields null, as does a group row, so GetFormDataArray can leave null slots.
        /// </summary>
        private ParamSelectNode GetSelectedParamNode(int iIndex)
        {
            if (iIndex >= this._parametersTree.SelectedNodes.Count)
                return null;
            TreeTableViewNode node = this._parametersTree.SelectedNodes[iIndex];

            if (node == null)
                return null;
            ParamSelectNode modelNode = this._parametersTree.GetModelNode(node) as ParamSelectNode;

            if (modelNode != null)
            {
                if (modelNode.IsParamGroup)
                    return null;
                return modelNode;
            }
            return null;
        }

        /// <summary>
        /// Counts every selected row, group headers included.
        /// </summary>
        public int GetNumberSelected()
        {
            if (this._parametersTree.SelectedNodes != null)            
                return this._parametersTree.SelectedNodes.Count;            
            return 0;
        }

        /// <summary>
        /// Swaps the tree between a grouped and a flat model, building each one only on first use.
        /// Only parameters that are writable and have a non-null, non-zero link path are shown in
        /// either model.
        /// </summary>
        private void Refill()
        {
            _parametersTree.BeginUpdate();
            _parametersTree.KeepColumnWidthsAdjusted = false;

            if (_ckShowGroups.Checked == true)
            {
                _parametersTree.ShowPlusMinus = true;
                if (_ModelWithGroups == null)
                {
                    // Starts as a copy of all parameters; members of any group are removed so that
                    // only ungrouped ones are later added at the top level. Despite the name, the
                    // read-only filter is applied afterwards.
                    List<CIPParameter> AllNotReadonlyParameter = new List<CIPParameter>();
                    AllNotReadonlyParameter.AddRange(_parameters);
                    _ModelWithGroups = new ParamSelectModel(_parametersTree);
                    foreach (CIPParameterGroup g in _groups)
                    {
                        List<CIPParameter> list = _editor.device.EDSFile.GetParameterOfGroup(g);
                        if (list != null && list.Count > 0)
                        {
                            // After RemoveAt the next element shifts into slot i, so i is stepped
                            // back to examine it. For example, with [A read-only, B], A is removed
                            // at i=0, i becomes -1, the loop increments it to 0 and B is checked.
                            for (int i = 0; i < list.Count; i++)
                            {
                                // The remainder list is updated before the read-only test, so a
                                // grouped parameter that gets filtered out does not reappear at
                                // the top level either.
                                if (AllNotReadonlyParameter.Contains(list[i]))
                                    AllNotReadonlyParameter.Remove(list[i]);

                                if (list[i].IsReadonly == true || list[i].LinkPath == null || list[i].LinkPath.IsZero == true)
                                {
                                    list.RemoveAt(i);
                                    i--;
                                }
                            }

                            // Groups left with no displayable parameters are not added at all.
                            if (list.Count > 0)
                                _ModelWithGroups.AddParameterGroup(g, list);
                        }
                    }
                    foreach (CIPParameter p in AllNotReadonlyParameter)
                    {
                        if(p.IsReadonly == false && p.LinkPath != null && p.LinkPath.IsZero == false)
                            _ModelWithGroups.AddParameterNode(p);
                    }
                }

                _parametersTree.Model = _ModelWithGroups;
            }
            else
            {
                if (_ModelWithoutGroups == null)
                {
                    _ModelWithoutGroups = new ParamSelectModel(_parametersTree);
                    _parametersTree.ShowPlusMinus = false;
                    foreach (CIPParameter p in _parameters)
                    {
                        if(p.IsReadonly == false && p.LinkPath != null && p.LinkPath.IsZero == false)
                        {
                            _ModelWithoutGroups.AddParameterNode(p);
                        }
                    }
                }

                _parametersTree.Model = _ModelWithoutGroups;
            }

            // Automatic column adjusting is suspended while the model is swapped and restored
            // afterwards.
            _parametersTree.KeepColumnWidthsAdjusted = true;
            _parametersTree.EndUpdate();
        }

        /// <summary>
        /// Prepares the dialog for a new parameter (entry null) or for editing an existing one. The
        /// order matters: _bUpdate is raised first, the cached models are dropped, ranges are set,
        /// the tree is refilled, and only then are the fields loaded and the edited parameter
        /// located.
        /// </summary>
        public void SetFormData(CIPParameter entry, CIPTargetEditorBase _editor) 
        {
			_bUpdate = true;

            _ModelWithGroups = null;
            _ModelWithoutGroups = null;

			this._editor = _editor;

            _parametersTree.MultiSelect = true;
			
			// Class, attribute and instance accept 0 to 65535 in steps of 1, replacing the
			// narrower ranges set by the designer code.
			_numClass.Minimum = 0;
			_numClass.Increment = 1;
            _numClass.Maximum = 0xFFFF;
			_numAttribute.Minimum = 0;
			_numAttribute.Increment = 1;
            _numAttribute.Maximum = 0xFFFF;
			_numInstance.Minimum = 0;
			_numInstance.Increment = 1;
			_numInstance.Maximum = 0xFFFF;

			// The length is in bits, 8 to 64 in steps of 8, so one to eight bytes.
			_numLength.Minimum = 8;
			_numLength.Maximum = 64;
			_numLength.Increment = 8;
			
			_parameters = _editor.device.EDSFile.GetAllParameters;
			_groups = _editor.device.EDSFile.GetParamGroupList();

			// Without groups the checkbox is unchecked and locked. The CheckedChanged handler it
			// triggers does nothing while _bUpdate is true.
			if (_groups.Count == 0)
			{
				_ckShowGroups.Checked = false;
				_ckShowGroups.Enabled = false;
			}
			else
			{
				_ckShowGroups.Checked = true;
				_ckShowGroups.Enabled = true;
			}

            // Outer update bracket; Refill opens and closes its own nested pair inside it.
            _parametersTree.BeginUpdate();
            Refill();

            if (entry == null)
            {
                _bEditMode = false;
                // An empty tree leaves only the generic route, so the box is checked and locked;
                // its handler then replaces _itemholder with a generic default. Otherwise the
                // first row is selected and focused.
                if (_parametersTree.VisibleRowCount == 0)
                {
                    _ckGenericParameter.Checked = true;
                    _ckGenericParameter.Enabled = false;
                }
                else
                {
                    _parametersTree.Nodes[0].Selected = true;
                    _parametersTree.Nodes[0].Focus(0);
                    _ckGenericParameter.Enabled = true;
                }
            }
            else
            {
                _bEditMode = true;
                // In edit mode _itemholder receives a fresh packed EPath before the entry is
                // cloned into it.
                _itemholder.LinkPath = new EPath(EPath.EPathType.PACKED);
                _itemholder.Clone(entry);
            }
			
			_tbName.Text = _itemholder.stParameterName;
			_tbValue.Text = _itemholder.stValue;

            try
            {
                // A byte size of 0 leaves the length unchanged; otherwise bytes become bits, e.g.
                // 4 gives 32. A result outside 8..64 makes the assignment throw, which is caught
                // and leaves the previous length.
                if (_itemholder.byDataSize != 0)
                	_numLength.Value = (decimal)(_itemholder.byDataSize * 8);
            }
            catch
            {
            }

			_comboDataType.Text = _itemholder.stDatatype;

			// Only the first CIP object of the path fills the class, instance and attribute
			// fields.
			if (_itemholder.LinkPath != null)
			{
				try
				{
					CIPObject[] cipArray = _itemholder.LinkPath.GetCIPObjects();

					if (cipArray != null && cipArray.Length > 0)
					{
						_numInstance.Value = (decimal)cipArray[0].uiInstance;
						_numClass.Value = cipArray[0].usClass;
						_numAttribute.Value = cipArray[0].usAttribute;
					}
				}
				catch
				{					
				}
			}

            // SelectItemHolder must run after the fields are filled, because it may switch to
            // generic mode, which reads them back from _itemholder. ShowEnum then chooses between
            // the enum combo and the text box.
            SelectItemHolder();
			ShowEnum();

            _parametersTree.EndUpdate();

			_bUpdate = false;
        }
		
		/// <summary>
		/// Returns the live _itemholder itself, so later changes in the dialog show through.
		/// </summary>
		public CIPParameter GetFormData
		{
			get { return _itemholder; }
		}

        /// <summary>
        /// Builds one slot per selected row. Rows that are group headers leave a null slot, e.g. a
        /// group plus two parameters gives three slots, one of them null. Each filled slot is a
        /// copy whose value is reset to that parameter's default.
        /// </summary>
        public CIPParameter[] GetFormDataArray
        {
            get 
            {
                CIPParameter[] list = new CIPParameter[GetNumberSelected()];
                for (int iIndex = 0; iIndex < list.Length; iIndex++)
                {
                    ParamSelectNode node = GetSelectedParamNode(iIndex);
                    if (node != null)
                    {
                        list[iIndex] = new CIPParameter();
                        list[iIndex].Clone(node.ParamData);
                        list[iIndex].stValue = node.ParamData.stDefault;
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// Works inversely: enabling EPATH disables the class, instance and attribute inputs. A
        /// later SwitchOnOffInputs call sets their Enabled state again.
        /// </summary>
        public bool EnableEPATH 
		{
            get { return _bEnableEPATH; }
            set
            {
            	_bEnableEPATH = value;
                _numAttribute.Enabled = !_bEnableEPATH;
            	_numClass.Enabled = !_bEnableEPATH;
            	_numInstance.Enabled = !_bEnableEPATH;
            }
        }

        /// <summary>
        /// Read-only keeps the three path inputs enabled but blocks typing into them.
        /// </summary>
        public bool EPATHReadOnly
        {
            get { return _bEPATHReadOnly; }
            set
            {
                _bEPATHReadOnly = value;
                _numAttribute.ReadOnly = _bEPATHReadOnly;
                _numClass.ReadOnly = _bEPATHReadOnly;
                _numInstance.ReadOnly = _bEPATHReadOnly;
            }
        }

        public bool ValueEnabled
        {
            get { return _bValueEnabled; }
            set
            {
                _bValueEnabled = value;
                _tbValue.Enabled = _bValueEnabled;
            }
        }

        /// <summary>
        /// Enables or disables the editable fields together. The length stays disabled whenever the
        /// generic box is checked, because there the data type determines it.
        /// </summary>
        void SwitchOnOffInputs(bool bOn)
        {
            _tbName.Enabled = bOn;
            _comboDataType.Enabled = bOn;
            _numAttribute.Enabled = bOn;
            _numClass.Enabled = bOn;
            _numInstance.Enabled = bOn;

            if (!_ckGenericParameter.Checked)
            {    
                _numLength.Enabled = bOn;                
            }
            else
            {
				_numLength.Enabled = false;
            }
        }
		
		/// <summary>
		/// With exactly one parameter row selected, the inputs are locked and, unless the parameter
		/// is read-only, it is copied into _itemholder and shown. For any other selection the
		/// fields are cleared, and OK is enabled only when every selected row is a parameter.
		/// </summary>
		private void OnTreeTableViewSelectionChanged(object sender, EventArgs e)
		{
            ParamSelectNode selectedNode = this.GetSelectedParamNode();

            if ((selectedNode != null)       &&
                (this._parametersTree.SelectedNodes.Count == 1) && 
                selectedNode.IsParameter )
			{
				SwitchOnOffInputs(false);

                if (!selectedNode.ParamData.IsReadonly)
                {
                    // A non-empty data type with zero byte size counts as unsupported: an error is
                    // shown, and _itemholder and the OK button are left as they were.
                    if (selectedNode.ParamData.byDataSize == 0 &&
                        selectedNode.ParamData.stDatatype != "")
                    {
                        APEnvironment.Engine.MessageService.Error(Strings.UnsupportedDatatype);
                    }
                    else
                    {
                        _btOK.Enabled = true;
                        _tbValue.Enabled = true;
                        _cbEnum.Enabled = true;

                        _itemholder.Clone(selectedNode.ParamData);

                        // Converts bytes to bits, e.g. 2 becomes 16. The length is only assigned
                        // within 8..64, so that setting Value cannot throw; 9 bytes (72 bits)
                        // leave the field unchanged.
                        uint bitLength = _itemholder.byDataSize * 8u;
                        if (bitLength >= _numLength.Minimum && bitLength <= _numLength.Maximum) //Try to extract DataSize from Selected Item
                            _numLength.Value = bitLength;

                        _tbName.Text = _itemholder.stParameterName;
                        _comboDataType.SelectedItem = _itemholder.stDatatype;

                        try
                        {
                            if (_itemholder.LinkPath != null)
                            {
                                CIPObject[] cipArray = _itemholder.LinkPath.GetCIPObjects();

                                if (cipArray != null && cipArray.Length > 0)
                                {
                                    _numClass.Value = cipArray[0].usClass;
                                    _numInstance.Value = cipArray[0].uiInstance;
                                    _numAttribute.Value = cipArray[0].usAttribute;
                                }
                            }
                        }
                        catch
                        {
                        }

                        // If the data type is not one of the combo's entries, SelectedItem does
                        // not match it, and setting Text is tried instead.
                        if ((string)(_comboDataType.SelectedItem) != _itemholder.stDatatype)
                            _comboDataType.Text = _itemholder.stDatatype;

                        // The default is upper-cased and a "0X" prefix is rewritten to the "16#"
                        // form, e.g. "0x1f" becomes "16#1F". An empty default shows as "0".
                        string sDefaultValue = _itemholder.stDefault.ToUpperInvariant();
                        if (sDefaultValue.Contains("0X"))
                            sDefaultValue = sDefaultValue.Replace("0X", "16#");

                        // Skipped while SelectItemHolder runs, so an edited entry keeps its own
                        // value rather than the default.
                        if (!_bShowActive)
                        {
                            if (sDefaultValue != "")
                                _tbValue.Text = sDefaultValue;
                            else
                                _tbValue.Text = "0";
                        }
                    }
                }
				ShowEnum();
			}
			else
			{
				SwitchOnOffInputs(false);

				_tbValue.Enabled = false;
				_cbEnum.Enabled = false;
				_tbValue.Text = "";
				_tbName.Text = "";
                _numInstance.Value = 0;
				_numClass.Value = 0;
				_numAttribute.Value = 0;
                if (this._parametersTree.SelectedNodes.Count != 0)
                {
                    // Starts false and becomes true only if every selected row is a parameter; the
                    // first group row or missing node breaks out with false.
                    bool bAllParamNodes = false;
                    for (int iIndex = 0; iIndex < this._parametersTree.SelectedNodes.Count; ++iIndex)
                    {
                        ParamSelectNode node = this.GetSelectedParamNode(iIndex);
                        if (node == null)
                        {
                            bAllParamNodes = false;
                            break;
                        }
                        else
                        {
                            if (node.IsParameter)
                            {
                                bAllParamNodes = true;
                            }
                            else
                            {
                                bAllParamNodes = false;
                                break;
                            }
                        }
                    }
                    _btOK.Enabled = bAllParamNodes;
                }
                else
                    _btOK.Enabled = false;
			}
		}
        
        /// <summary>
        /// Shows the enum combo instead of the text box when the holder has enum entries. The entry
        /// whose numeric value equals the current text gets selected, e.g. text "1" with FALSE=0
        /// and TRUE=1 selects index 1.
        /// </summary>
        private void ShowEnum()
        {
            if (_itemholder.enumtypelist != null && _itemholder.enumtypelist.Count > 0)
            {
                _cbEnum.Visible = true;
                _tbValue.Visible = false;

                int iCount = 0;
                _cbEnum.Items.Clear();
                foreach (EnumType e in _itemholder.enumtypelist)
                {
                    _cbEnum.Items.Add(e.stEnumString);
                    if (e.usEnumValue.ToString() == _tbValue.Text)
                        _cbEnum.SelectedIndex = iCount;
                    iCount++;
                }
            }
            else
            {
                _cbEnum.Visible = false;
                _tbValue.Visible = true;
            }
        }

        private void _numLength_ValueChanged(object sender, EventArgs e)
        {
            // Rounds the length down to a multiple of 8 by integer division, e.g. 13 becomes 8.
            // Reassigning an unchanged value raises no new ValueChanged, so the handler does not
            // recurse further; a result of 0 lies below the minimum and throws, and the catch
            // keeps the old value.
            int iValue = (int)_numLength.Value / 8;
			try
			{
				_numLength.Value = iValue * 8;
			}
			catch
			{
			}            		
        }

        /// <summary>
        /// Stores the chosen data type. In generic mode it also rebuilds the enum list (FALSE/TRUE
        /// for BOOL, empty otherwise) and derives the size from GetDataTypeBitSize; a result of 32
        /// bits gives byDataSize 4 and a length of 32. Old error marks are cleared because they
        /// referred to the previous type.
        /// </summary>
        private void _comboDataType_SelectedIndexChanged(object sender, EventArgs e)
        {
			_itemholder.stDatatype = _comboDataType.SelectedItem.ToString();

            if (_ckGenericParameter.Checked)
            {
                if (_itemholder.stDatatype.ToUpperInvariant().Trim() == "BOOL")
                {
                    if (_itemholder.enumtypelist == null)
                        _itemholder.enumtypelist = new List<EnumType>();

                    EnumType etFalse = new EnumType();
                    EnumType etTrue = new EnumType();
                    etFalse.stEnumString = "FALSE";
                    etFalse.usEnumValue = 0;
                    etTrue.stEnumString = "TRUE";
                    etTrue.usEnumValue = 1;

                    _itemholder.enumtypelist.Add(etFalse);
                    _itemholder.enumtypelist.Add(etTrue);

                    _cbEnum.Enabled = true;
                }
                else
                {
                    _itemholder.enumtypelist = new List<EnumType>();
                }
                _itemholder.byDataSize = (byte)(/*bitlength*/ DataTypeHelper.GetDataTypeBitSize(_itemholder.stDatatype) / 8);
                _numLength.Value = /*bitlength*/DataTypeHelper.GetDataTypeBitSize(_itemholder.stDatatype);
            }
			errorProvider1.SetError(_tbValue, null);
			errorProvider1.SetError(_cbEnum, null);

            ShowEnum();
        }
		
		/// <summary>
		/// Collects the fields into _itemholder, checks the data type, the value format and the
		/// optional limits, and closes with OK only if no check failed.
		/// </summary>
		private void _btOK_Click(object sender, EventArgs e)
		{
			bool bError = false; 
			
			if (_comboDataType.Text == "")
			{
				errorProvider1.SetError(_comboDataType, Strings.ErrorDataType);
				bError = true;
			}
			else
				errorProvider1.SetError(_comboDataType, null);

            // Bits to bytes, e.g. 24 gives 3; uiBitSize keeps the full bit count.
            _itemholder.byDataSize = (byte)(_numLength.Value / 8);
			_itemholder.uiBitSize = (uint)_numLength.Value;
			
			// The path is rebuilt only if one already exists, as a single generic CIP object made
			// from the three numeric fields.
			if (_itemholder.LinkPath != null)
			{
                CIPObject cip = new CIPObject(CIPObject.CIPObjectType.GENERIC_OBJECT);
			    cip.usClass = (ushort)_numClass.Value;
			    cip.uiInstance = (uint)_numInstance.Value;
			    cip.usAttribute = (ushort)_numAttribute.Value;
			
			    _itemholder.LinkPath = cip.GetEPath(false, true, true);
            }
			
			_itemholder.stParameterName = _tbName.Text;
			_itemholder.stDatatype = _comboDataType.Text;

			string sDatatype = _itemholder.stDatatype.ToLowerInvariant();
			// Format check on the lower-cased data type and the raw text; a failure marks both the
			// text box and the enum combo.
			if (!Helper.CheckValues(sDatatype, _tbValue.Text))
			{
				errorProvider1.SetError(_tbValue, String.Format(Strings.InvalidType, sDatatype.ToUpperInvariant()));
                errorProvider1.SetError(_cbEnum, String.Format(Strings.InvalidType, sDatatype.ToUpperInvariant()));
				bError = true;
			}
			else
			{
				// Limits apply only when both minimum and maximum are non-empty. Array types are
				// split on commas and every element is checked separately.
				if (_itemholder != null && _itemholder.stMinimum != "" && _itemholder.stMaximum != "")
				{
                    string[] stringvalues;
                    if (sDatatype.Contains("array"))
                    {
                        char[] splitter = { ',' };
                        stringvalues = _tbValue.Text.Split(splitter);
                    }
                    else
                    {
                        stringvalues = new string[1];
                        stringvalues[0] = _tbValue.Text;
                    }

                    for (int i = 0; i < stringvalues.Length; i++)
                    {
                        string stringvalue = stringvalues[i];
                        string min;
                        string max;
                        // This matches both REAL and LREAL. double.TryParse reads the invariant
                        // culture, so the decimal separator is always a point.
                        if (sDatatype.Contains("real"))
                        {
                            double dMin;
                            // When TryParse fails it leaves 0, so an unparsable limit or value is
                            // compared as 0.
                            double.TryParse(_itemholder.stMinimum, NumberStyles.Float, CultureInfo.InvariantCulture, out dMin);
                            double dMax;
                            double.TryParse(_itemholder.stMaximum, NumberStyles.Float, CultureInfo.InvariantCulture, out dMax);
                            double dValue;
                            double.TryParse(stringvalue, NumberStyles.Float, CultureInfo.InvariantCulture, out dValue);

                            if (dValue < dMin || dValue > dMax)
                            {
                                errorProvider1.SetError(_tbValue, Strings.ValueOutsideLimits);
                                bError = true;
                            }
                        }
                        else
                        {
                            min = _itemholder.stMinimum;
                            max = _itemholder.stMaximum;
                            long lMin;
                            long lMax;

                            // Limits and value may carry the "16#" prefix, which is stripped and
                            // parsed as hex, e.g. "16#FF" gives 255. Other strings use plain long
                            // parsing, and unparsable ones count as 0.
                            if (min.Contains("16#"))
                            {
                                min = min.Replace("16#", "");
                                long.TryParse(min, System.Globalization.NumberStyles.AllowHexSpecifier, null, out lMin);
                            }
                            else
                                long.TryParse(min, out lMin);

                            if (max.Contains("16#"))
                            {
                                max = max.Replace("16#", "");
                                long.TryParse(max, System.Globalization.NumberStyles.AllowHexSpecifier, null, out lMax);
                            }
                            else
                                long.TryParse(max, out lMax);

                            long lValue;
                            if (stringvalue.Contains("16#"))
                            {
                                stringvalue = stringvalue.Replace("16#", "");
                                long.TryParse(stringvalue, System.Globalization.NumberStyles.AllowHexSpecifier, null, out lValue);
                            }
                            else
                                long.TryParse(stringvalue, out lValue);

                            if (lValue < lMin || lValue > lMax)
                            {
                                errorProvider1.SetError(_tbValue, Strings.ValueOutsideLimits);
                                bError = true;
                            }
                        }
                    }
				}
				else 
				{
					errorProvider1.SetError(_tbValue, null);
					errorProvider1.SetError(_cbEnum, null);
				}
			}
			
			if(!bError)
			{
				Close();
				DialogResult = DialogResult.OK;
			}
        }
		
        /// <summary>
        /// Returns the model node behind the top-level tree row at iIndex; the index must be below
        /// Nodes.Count.
        /// </summary>
        private ParamSelectNode GetNode(int iIndex)
        {
            TreeTableViewNode viewNode = _parametersTree.Nodes[iIndex];

            return _parametersTree.GetModelNode(viewNode) as ParamSelectNode;
        }

        /// <summary>
        /// In edit mode, looks through top-level rows and the children of group rows for the
        /// parameter whose link path equals the holder's. The first match is expanded, selected and
        /// focused. Without a match, the generic flag is set before checking the generic box, so
        /// that its handler keeps the edited data instead of a default.
        /// </summary>
        private void SelectItemHolder()
        {
            _bShowActive = true;
            if (_itemholder != null && _bEditMode)
            {
                bool bProper = false;
                for (int j = 0; j < _parametersTree.Nodes.Count; j++)
                {
                    ParamSelectNode node = GetNode (j);
                    if (node.HasChildren == true)
                    {
                        TreeTableViewNode viewNode = this._parametersTree.GetViewNode((ITreeTableNode)node);

                        for (int i = 0; i < node.ChildCount; i++)
                        {
                            ParamSelectNode childNode = (ParamSelectNode)(node.GetChild(i));
                            if (childNode.ParamData != null)
                            {
                                if (childNode.ParamData.LinkPath.Equals(_itemholder.LinkPath))
                                {
                                    viewNode.Expand();
                                    TreeTableViewNode viewChildNode = this._parametersTree.GetViewNode((ITreeTableNode)childNode);
                                    if (viewChildNode != null)
                                    {
                                        viewChildNode.Selected = true;
                                        viewChildNode.Focus(0);
                                        bProper = true;
                                        break;
                                    }
                                }
                            }

                        }
                        // The inner break only leaves the child loop; this one also ends the
                        // search over top-level rows.
                        if (bProper == true)
                            break;
                    }
                    else
                    {
                        if (node.ParamData != null)
                        {
                            if (node.ParamData.LinkPath.Equals(_itemholder.LinkPath))
                            {
                                TreeTableViewNode viewNode = this._parametersTree.GetViewNode((ITreeTableNode)node);
                                if (viewNode != null)
                                {
                                    viewNode.Selected = true;
                                    viewNode.Focus(0);
                                    bProper = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                if (bProper == false)
                {
                    _bItemHolderIsGeneric = true;
                    _ckGenericParameter.Checked = true;
                }
            }
            _bShowActive = false;
        }

        private void _tbValue_TextChanged(object sender, EventArgs e)
        {
            // Every text change, programmatic ones included, goes straight into the holder's
            // value.
            _itemholder.stValue = _tbValue.Text;
        }

        private void _cbEnum_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Finds the enum entry by its display text and writes its numeric value into both the
            // holder and the text box, e.g. "TRUE" gives "1".
            if (_itemholder.enumtypelist != null)
            {
                foreach (EnumType et in _itemholder.enumtypelist)
                {
                    if (et.stEnumString == _cbEnum.Text)
                    {
                        _itemholder.stValue = et.usEnumValue.ToString();
                        _tbValue.Text = _itemholder.stValue;
                    }
                }
            }
        }

        private void _ckShowGroups_CheckedChanged(object sender, EventArgs e)
        {
            // Rebuilds the tree only for user clicks, and only outside generic mode, where the
            // tree is detached.
            if (_bUpdate == false)
            {
                if (_ckGenericParameter.Checked == false)
                    Refill();
            }
        }

        /// <summary>
        /// Checking detaches and disables the tree, keeps or creates a generic holder, fills and
        /// unlocks the fields, and supplies FALSE/TRUE entries for a BOOL without enums. Unchecking
        /// restores the tree, reruns the selection handler to reload the holder from the current
        /// selection, and clears the generic flag.
        /// </summary>
        private void _ckGenericParameter_CheckedChanged(object sender, EventArgs e)
        {
            if (_ckGenericParameter.Checked == true)
            {
                _btOK.Enabled = true;
                _tbValue.Enabled = true;

                _numLength.Enabled = false;

                // An empty model without cache, so Refill later reinstalls the cached models
                // unchanged.
                _parametersTree.Model = new ParamSelectModel(_parametersTree);
                _parametersTree.Enabled = false;

                if (_bItemHolderIsGeneric == false)
                {
                    _itemholder = new CIPParameter();
                    _itemholder.GenericParameter();
                    _bItemHolderIsGeneric = true;
                }

                _tbName.Text = _itemholder.stParameterName;
                _tbValue.Text = _itemholder.stValue;

                try
                {
                    _numLength.Value = (decimal)(_itemholder.byDataSize * 8);
                }
                catch
                {
                }

                _comboDataType.Text = _itemholder.stDatatype;

                if (_itemholder.stDatatype.ToUpperInvariant().Trim() == "BOOL")
                {
                    if (_itemholder.enumtypelist == null ||
                        _itemholder.enumtypelist.Count == 0)
                    {
                        if (_itemholder.enumtypelist == null)
                            _itemholder.enumtypelist = new List<EnumType>();

                        EnumType etFalse = new EnumType();
                        EnumType etTrue = new EnumType();
                        etFalse.stEnumString = "FALSE";
                        etFalse.usEnumValue = 0;
                        etTrue.stEnumString = "TRUE";
                        etTrue.usEnumValue = 1;

                        _itemholder.enumtypelist.Add(etFalse);
                        _itemholder.enumtypelist.Add(etTrue);
                    }
                }

                if (_itemholder.LinkPath != null)
                {
                    try
                    {
                        CIPObject[] cipArray = _itemholder.LinkPath.GetCIPObjects();

                        if (cipArray != null && cipArray.Length > 0)
                        {
                            _numInstance.Value = (decimal)cipArray[0].uiInstance;
                            _numClass.Value = cipArray[0].usClass;
                            _numAttribute.Value = cipArray[0].usAttribute;
                        }
                    }
                    catch
                    {
                    }
                }

                // Runs after the checkbox is already checked, so the length input stays disabled
                // here.
                SwitchOnOffInputs(true);

                // In generic mode the value is always typed as text, even for BOOL.
                _cbEnum.Visible = false;
                _tbValue.Visible = true;
                _ckShowGroups.Enabled = false;
            }
            else
            {
                _parametersTree.Enabled = true;
                _ckShowGroups.Enabled = true;

                Refill();
                OnTreeTableViewSelectionChanged(null,null);

                _bItemHolderIsGeneric = false;
            }
        }

        private void ParamSelect_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview lets the form see these keys first: Return goes through the validating OK
            // click, Escape cancels.
            switch (e.KeyCode)
            {
                case Keys.Return:
                    _btOK.PerformClick();
                    break;
                case Keys.Escape:
                    this.DialogResult = DialogResult.Cancel;
                    this.Close();
                    break;
            }
        }

        /// <summary>
        /// Releases the designer-created components, such as the error provider, before the base
        /// form cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the controls from resources and wires the event handlers; the
        /// numeric ranges set here are replaced in SetFormData.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParamSelect));
            this._parametersTree = new PELTELOR.ElreVia.DeviceEditorCIP.Ctrl.ExtendedTreeTableView();
            this._btOK = new System.Windows.Forms.Button();
            this._btCancel = new System.Windows.Forms.Button();
            this._lblValue = new System.Windows.Forms.Label();
            this._numLength = new System.Windows.Forms.NumericUpDown();
            this._lblLength = new System.Windows.Forms.Label();
            this._tbName = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this._comboDataType = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this._numClass = new System.Windows.Forms.NumericUpDown();
            this._lblClass = new System.Windows.Forms.Label();
            this._numInstance = new System.Windows.Forms.NumericUpDown();
            this._lblInstance = new System.Windows.Forms.Label();
            this._numAttribute = new System.Windows.Forms.NumericUpDown();
            this._lblAttribute = new System.Windows.Forms.Label();
            this._cbEnum = new System.Windows.Forms.ComboBox();
            this._tbValue = new System.Windows.Forms.TextBox();
            this._ckShowGroups = new System.Windows.Forms.CheckBox();
            this._ckGenericParameter = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this._numLength)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numClass)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numInstance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numAttribute)).BeginInit();
            this.SuspendLayout();
            // 
            // _parametersTree
            // 
            this._parametersTree.AllowColumnReorder = false;
            resources.ApplyResources(this._parametersTree, "_parametersTree");
            this._parametersTree.AutoRestoreSelection = false;
            this._parametersTree.BackColor = System.Drawing.SystemColors.Window;
            this._parametersTree.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._parametersTree.DoNotShrinkColumnsAutomatically = true;
            this._parametersTree.ForceFocusOnClick = false;
            this._parametersTree.GridLines = true;
            this._parametersTree.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._parametersTree.HideSelection = false;
            this._parametersTree.ImmediateEdit = true;
            this._parametersTree.Indent = 20;
            this._parametersTree.KeepColumnWidthsAdjusted = true;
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
            // _lblValue
            // 
            resources.ApplyResources(this._lblValue, "_lblValue");
            this._lblValue.Name = "_lblValue";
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
            this._comboDataType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboDataType.Name = "_comboDataType";
            this._comboDataType.SelectedIndexChanged += new System.EventHandler(this._comboDataType_SelectedIndexChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // _numClass
            // 
            resources.ApplyResources(this._numClass, "_numClass");
            this._numClass.Maximum = new decimal(new int[] {
            64,
            0,
            0,
            0});
            this._numClass.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numClass.Name = "_numClass";
            this._numClass.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // _lblClass
            // 
            resources.ApplyResources(this._lblClass, "_lblClass");
            this._lblClass.Name = "_lblClass";
            // 
            // _numInstance
            // 
            resources.ApplyResources(this._numInstance, "_numInstance");
            this._numInstance.Maximum = new decimal(new int[] {
            64,
            0,
            0,
            0});
            this._numInstance.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numInstance.Name = "_numInstance";
            this._numInstance.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // _lblInstance
            // 
            resources.ApplyResources(this._lblInstance, "_lblInstance");
            this._lblInstance.Name = "_lblInstance";
            // 
            // _numAttribute
            // 
            resources.ApplyResources(this._numAttribute, "_numAttribute");
            this._numAttribute.Maximum = new decimal(new int[] {
            64,
            0,
            0,
            0});
            this._numAttribute.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numAttribute.Name = "_numAttribute";
            this._numAttribute.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // _lblAttribute
            // 
            resources.ApplyResources(this._lblAttribute, "_lblAttribute");
            this._lblAttribute.Name = "_lblAttribute";
            // 
            // _cbEnum
            // 
            resources.ApplyResources(this._cbEnum, "_cbEnum");
            this._cbEnum.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbEnum.FormattingEnabled = true;
            this._cbEnum.Name = "_cbEnum";
            this._cbEnum.SelectedIndexChanged += new System.EventHandler(this._cbEnum_SelectedIndexChanged);
            // 
            // _tbValue
            // 
            resources.ApplyResources(this._tbValue, "_tbValue");
            this._tbValue.Name = "_tbValue";
            this._tbValue.TextChanged += new System.EventHandler(this._tbValue_TextChanged);
            // 
            // _ckShowGroups
            // 
            resources.ApplyResources(this._ckShowGroups, "_ckShowGroups");
            this._ckShowGroups.Name = "_ckShowGroups";
            this._ckShowGroups.UseVisualStyleBackColor = true;
            this._ckShowGroups.CheckedChanged += new System.EventHandler(this._ckShowGroups_CheckedChanged);
            // 
            // _ckGenericParameter
            // 
            resources.ApplyResources(this._ckGenericParameter, "_ckGenericParameter");
            this._ckGenericParameter.Name = "_ckGenericParameter";
            this._ckGenericParameter.UseVisualStyleBackColor = true;
            this._ckGenericParameter.CheckedChanged += new System.EventHandler(this._ckGenericParameter_CheckedChanged);
            // 
            // ParamSelect
            // 
            this.AcceptButton = this._btOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btCancel;
            this.Controls.Add(this._ckGenericParameter);
            this.Controls.Add(this._ckShowGroups);
            this.Controls.Add(this._cbEnum);
            this.Controls.Add(this._numAttribute);
            this.Controls.Add(this._lblAttribute);
            this.Controls.Add(this._numInstance);
            this.Controls.Add(this._lblInstance);
            this.Controls.Add(this._numClass);
            this.Controls.Add(this._lblClass);
            this.Controls.Add(this._tbValue);
            this.Controls.Add(this._comboDataType);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this._tbName);
            this.Controls.Add(this._numLength);
            this.Controls.Add(this._lblLength);
            this.Controls.Add(this._lblValue);
            this.Controls.Add(this._btCancel);
            this.Controls.Add(this._btOK);
            this.Controls.Add(this._parametersTree);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ParamSelect";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ParamSelect_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this._numLength)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numClass)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numInstance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numAttribute)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
