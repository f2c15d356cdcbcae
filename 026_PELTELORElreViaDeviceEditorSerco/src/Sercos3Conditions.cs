/*
 * Evaluates the conditions attached to a Sercos connector's proprietary parameters and function
 * groups, and applies their effects to visibility, editability, stored values and channel layouts.
 * The constructor loads the parameter sets from the associated device object's XML helper and the
 * function groups from the connector. It then builds a user-parameter container whose data images
 * are keyed by parameter-set index. DoConditions runs parameter-driven conditions first, then the
 * global conditions of each function group's active channel layout. Effects are written in place
 * to the shared parameter objects, byte images and function group data, and two flags record
 * whether any value or layout actually changed.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    internal class Sercos3Conditions
    {
        /// <summary>
        /// Holds the config and default byte images, keyed by the index of their set in
        /// _proparameters; value conditions write into these same arrays.
        /// </summary>
        IUsrPrmContainer _usrPrm = null;
        Sercos3ConfigHelper _confighelper;
        IConnectorEditorFrame _frame;
        int _nConnectorId;

        /// <summary>
        /// Parameter sets as trees of sections and parameters; visibility and read-only flags are
        /// set directly on these objects.
        /// </summary>
        List<SercosPropritaryParameterSet> _proparameters;
        /// <summary>
        /// The initial empty list is replaced in the constructor by the connector's function
        /// groups.
        /// </summary>
        ArrayList _arFuncGroups = new ArrayList();
        Sercos3XMLFileHelper _filehelper;
        /// <summary>
        /// Set only when a unique-name condition switches a channel layout to different numbers.
        /// </summary>
        bool _bFunctionGroupChange = false;
        /// <summary>
        /// Set only when a value condition writes a value that differs from the one already stored.
        /// </summary>
        bool _bParameterChange = false;
        /// <summary>
        /// Stays true until SaveChanges clears it, even across repeated DoConditions calls.
        /// </summary>
        public bool ParameterChange
        {
            get
            {
                return _bParameterChange;
            }
        }

        public bool FunctionGroupChange
        {
            get
            {
                return _bFunctionGroupChange;
            }
        }

        /// <summary>
        /// The XML helper must exist before the parameter sets can be read. A set gets an image
        /// entry only when both its config and default data are non-null. Sets without an entry are
        /// skipped by ParameterConditions, and FindDataImage returns null for them.
        /// </summary>
        public Sercos3Conditions(IConnectorEditorFrame frame, int nConnectorId)
        {
            _frame = frame;
            _nConnectorId = nConnectorId;
            _confighelper = new Sercos3ConfigHelper(_frame.GetConnector(_nConnectorId, false));
            _arFuncGroups = _confighelper.GetFunctionGroups();
            _filehelper = new Sercos3XMLFileHelper(_frame.GetAssociatedDeviceObject(false));
            _proparameters = _filehelper.ReadPropritaryParameters();
            _usrPrm = new UsrPrmContainer(new Dictionary<int, byte[]>(), new Dictionary<int, byte[]>(), false);

            for (int nIndex = 0; nIndex < _proparameters.Count; nIndex++)
            {
                SercosPropritaryParameterSet _parameterSet = _proparameters[nIndex];
                if (_parameterSet.byConfigData != null
                    && _parameterSet.byDefData != null)
                {
                    // Keys are list indices, so the dictionaries match _proparameters only while
                    // the list keeps its order.
                    _usrPrm.DataImage.Add(nIndex, _parameterSet.byConfigData);
                    _usrPrm.DefDataImage.Add(nIndex, _parameterSet.byDefData);
                }
            }
        }

        /// <summary>
        /// Parameter conditions go first because a uniquename condition can change a function
        /// group's channel number and width. FunctionGroupConditions then picks the global
        /// conditions that belong to the new layout.
        /// </summary>
        public void DoConditions()
        {
            ParameterConditions();

            FunctionGroupConditions();
        }

        /// <summary>
        /// Each set is evaluated against its own data image; sets without one contribute no
        /// conditions.
        /// </summary>
        void ParameterConditions()
        {
            for (int nIndex = 0; nIndex < _proparameters.Count; nIndex++ )
            {
                SercosPropritaryParameterSet _parameterSet = _proparameters[nIndex];
                if (_usrPrm.DataImage.ContainsKey(nIndex))
                {
                    byte[] byDataImage = (byte[])_usrPrm.DataImage[nIndex];

                    foreach (SercosParameter _sercosParam in _parameterSet.Parameters)
                    {
                        ParameterConditions(_sercosParam, byDataImage);
                    }
                }
            }
        }

        /// <summary>
        /// Recurses through sections, and for each plain parameter reads its current value from the
        /// image. uiOffset is a bit offset that is cut to a whole byte, e.g. offset 20 reads from
        /// byte 2. Every possible value equal to the current value has its conditions applied.
        /// Unrecognised attribute names are ignored.
        /// </summary>
        void ParameterConditions(SercosParameter sercosParam, byte[] byDataImage)
        {
            if (!sercosParam.IsSection)
            {
                SercosPropritaryParameter _spPara = sercosParam as SercosPropritaryParameter;
                DataType type = _spPara.DataType;
                long value = PrmDataUtil.GetValue(byDataImage, ((long)_spPara.uiOffset) / 8,
                    type, _spPara.IsBigEndian);
                foreach (PossibleValue _possibleValue in _spPara.possibleValueList)
                {
                    if (value == _possibleValue.lEnumValue)
                    {
                        if (_possibleValue.conditionList.Count > 0)
                        {
                            foreach (Condition _condition in _possibleValue.conditionList)
                            {
                                // Lower-casing makes the attribute names match regardless of case
                                // in the source data.
                                string stAttribute = _condition.stAttribute.ToLowerInvariant();
                                if (stAttribute == "visible")
                                {
                                    bool bVisible;
                                    // If the text cannot be parsed, TryParse leaves false, so the
                                    // target is hidden.
                                    bool.TryParse(_condition.stAttributeValue, out bVisible);
                                    // The target is looked up by name across all sets; the first
                                    // match in set order wins.
                                    SercosPropritaryParameter _visibelParameter = SearchParameter(_proparameters, _condition.stBitDescription);
                                    if (_visibelParameter != null)
                                    {
                                        _visibelParameter.bVisible = bVisible;
                                    }
                                }
                                if (stAttribute == "editable")
                                {
                                    bool bEditable;
                                    bool.TryParse(_condition.stAttributeValue, out bEditable);
                                    SercosPropritaryParameter _readOnlyParameter = SearchParameter(_proparameters, _condition.stBitDescription);
                                    if (_readOnlyParameter != null)
                                    {
                                        // The condition states editability, while the parameter
                                        // stores the inverse.
                                        _readOnlyParameter.bReadOnly = !bEditable;
                                    }
                                }
                                // Switches every function group direction (process data and
                                // diagnostics, in and out) to the channel layout whose unique name
                                // equals the condition's value.
                                if (stAttribute == "uniquename")
                                {
                                    foreach (FunctionGroupItem _item in _arFuncGroups)
                                    {
                                        CheckFunctionGroupData(_condition, _item.PDIn);
                                        CheckFunctionGroupData(_condition, _item.PDOut);
                                        CheckFunctionGroupData(_condition, _item.DiagIn);
                                        CheckFunctionGroupData(_condition, _item.DiagOut);
                                    }

                                }
                                if (stAttribute == "value")
                                {
                                    SercosPropritaryParameter _valueParameter = SearchParameter(_proparameters, _condition.stBitDescription);
                                    if (_valueParameter != null)
                                    {
                                        // The target's image belongs to the set that contains the
                                        // target, which may differ from the image being evaluated
                                        // here.
                                        byte[] byTargetImage = FindDataImage(_valueParameter, _condition.stBitDescription);
                                        if (byTargetImage != null
                                            && _valueParameter.stDatatype != "String")
                                        {
                                            long value_ = PrmDataUtil.GetValue(byTargetImage, ((long)_valueParameter.uiOffset) / 8,
                                                    _valueParameter.DataType, _valueParameter.IsBigEndian);
                                            // Starts from the stored value, so a target without a
                                            // bit description never changes.
                                            long lversalValue = value_;
                                            if (_valueParameter.bitDescription != null)
                                            {
                                                // Falls back to xsint. When both DataType and
                                                // Datatype are specified, the later Datatype check
                                                // wins.
                                                SDDML.BitdescriptionDataType dataType = SDDML.BitdescriptionDataType.xsint;
                                                if(_valueParameter.bitDescription.DataTypeSpecified)
                                                {
                                                    dataType = _valueParameter.bitDescription.DataType;
                                                }
                                                if(_valueParameter.bitDescription.DatatypeSpecified)
                                                {
                                                    dataType = _valueParameter.bitDescription.Datatype;
                                                }
                                                switch (dataType)
                                                {
                                                    case PELTELOR.ElreVia.DeviceEditorSercos3.SDDML.BitdescriptionDataType.hexBinary:
                                                    case PELTELOR.ElreVia.DeviceEditorSercos3.SDDML.BitdescriptionDataType.xshexBinary:
                                                        byte[] interceptbyte = Sercos3XMLFileHelper.HexStringToBytes(_condition.stAttributeValue);
                                                        // The hex text is decoded to bytes and read from
                                                        // offset 0 with a width of the bit size rounded up
                                                        // to whole bytes, e.g. 12 bits gives (12 + 7) / 8 =
                                                        // 2 bytes.
                                                        lversalValue = PrmDataUtil.GetValue(interceptbyte, 0, new DataType("", ((int)_valueParameter.uiBitSize + 7) / 8, false));
                                                        break;
                                                    default:
                                                        // Other types are parsed from the attribute text
                                                        // according to the parameter's declared datatype
                                                        // name.
                                                        lversalValue = Sercos3XMLFileHelper.GetValue(_condition.stAttributeValue, _valueParameter.stDatatype);
                                                        break;
                                                }
                                            }
                                            // Writing only on a difference keeps ParameterChange
                                            // meaning a real change rather than a re-applied
                                            // value.
                                            if(lversalValue != value_)
                                            {
                                                _bParameterChange = true;
                                                PrmDataUtil.SetValue(byTargetImage, ((long)_valueParameter.uiOffset) / 8,
                                                         _valueParameter.DataType, lversalValue, _valueParameter.IsBigEndian);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // A section carries no value of its own, so only its children are evaluated,
                // against the same image.
                foreach (SercosParameter param in (sercosParam as SercosPropritarySection).Parameters)
                {
                    ParameterConditions(param, byDataImage);
                }
            }
        }

        /// <summary>
        /// Visits the four directions of every function group so each one applies the global
        /// conditions of its active layout.
        /// </summary>
        bool FunctionGroupConditions()
        {
            bool bRefresh = false;
            foreach (FunctionGroupItem _item in _arFuncGroups)
            {
                CheckFunctionGroupConditions(_item.PDIn);
                CheckFunctionGroupConditions(_item.PDOut);
                CheckFunctionGroupConditions(_item.DiagIn);
                CheckFunctionGroupConditions(_item.DiagOut);
            }
            return bRefresh;
        }

        /// <summary>
        /// Only the channel entries whose number and width equal the direction's current ones count
        /// as the active layout. Each global condition name listed there is matched against every
        /// global condition from the XML helper, so repeated names apply more than once. Visible,
        /// editable and value are handled as in ParameterConditions; uniquename is not handled
        /// here.
        /// </summary>
        void CheckFunctionGroupConditions(FunctionGroupData funcData)
        {
            foreach (MultipleChannel _multiChannel in funcData.liMultipleChannels)
            {
                if (funcData.uiChannelNbr == _multiChannel.uiChannelNbr
                    && funcData.uiChannelWidth == _multiChannel.uiChannelWidth)
                {
                    foreach (string stConditionName in _multiChannel.liGlobalConditions)
                    {
                        foreach (Condition _condition in _filehelper.GlobalConditions)
                        {
                            if (_condition.stConditionName == stConditionName)
                            {
                                string stAttribute = _condition.stAttribute.ToLowerInvariant();
                                if (stAttribute == "visible")
                                {
                                    bool bVisible;
                                    bool.TryParse(_condition.stAttributeValue, out bVisible);
                                    SercosPropritaryParameter _visibelParameter = SearchParameter(_proparameters, _condition.stBitDescription);
                                    if (_visibelParameter != null)
                                    {
                                        _visibelParameter.bVisible = bVisible;
                                    }
                                }
                                if (stAttribute == "editable")
                                {
                                    bool bEditable;
                                    bool.TryParse(_condition.stAttributeValue, out bEditable);
                                    SercosPropritaryParameter _readOnlyParameter = SearchParameter(_proparameters, _condition.stBitDescription);
                                    if (_readOnlyParameter != null)
                                    {
                                        _readOnlyParameter.bReadOnly = !bEditable;
                                    }
                                }
                                if (stAttribute == "value")
                                {
                                    SercosPropritaryParameter _valueParameter = SearchParameter(_proparameters, _condition.stBitDescription);
                                    if (_valueParameter != null)
                                    {
                                		// Null when the target's set was given no data image, in
                                		// which case nothing is written.
                                		byte[] byDataImage = FindDataImage(_valueParameter, _condition.stBitDescription);
                                		if(byDataImage != null)
                                		{
	                                        if (_valueParameter.stDatatype != "String")
	                                        {
	                                            long value = PrmDataUtil.GetValue(byDataImage, ((long)_valueParameter.uiOffset) / 8,
	                                                    _valueParameter.DataType, _valueParameter.IsBigEndian);
	                                            long lversalValue = value;
	                                            if (_valueParameter.bitDescription != null)
	                                            {
	                                                SDDML.BitdescriptionDataType dataType = SDDML.BitdescriptionDataType.xsint;
	                                                if(_valueParameter.bitDescription.DataTypeSpecified)
	                                                {
	                                                    dataType = _valueParameter.bitDescription.DataType;
	                                                }
	                                                if(_valueParameter.bitDescription.DatatypeSpecified)
	                                                {
	                                                    dataType = _valueParameter.bitDescription.Datatype;
	                                                }
	                                                switch (dataType)
	                                                {
	                                                    case PELTELOR.ElreVia.DeviceEditorSercos3.SDDML.BitdescriptionDataType.hexBinary:
	                                                    case PELTELOR.ElreVia.DeviceEditorSercos3.SDDML.BitdescriptionDataType.xshexBinary:
	                                                        byte[] interceptbyte = Sercos3XMLFileHelper.HexStringToBytes(_condition.stAttributeValue);
	                                                        lversalValue = PrmDataUtil.GetValue(interceptbyte, 0, new DataType("", ((int)_valueParameter.uiBitSize + 7) / 8, false));
	                                                        break;
	                                                    default:
	                                                        lversalValue = Sercos3XMLFileHelper.GetValue(_condition.stAttributeValue, _valueParameter.stDatatype);
	                                                        break;
	                                                }
	                                            }
	                                            if(lversalValue != value)
	                                            {
	                                                _bParameterChange = true;
	                                                PrmDataUtil.SetValue(byDataImage, ((long)_valueParameter.uiOffset) / 8,
	                                                        _valueParameter.DataType, lversalValue, _valueParameter.IsBigEndian);
	                                            }
	                                        }
                                		}
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the channel number and width from every entry whose unique name equals the
        /// condition value. If several entries share the name, the last one wins. The flag is
        /// raised only when the numbers actually differ.
        /// </summary>
        void CheckFunctionGroupData(Condition condition, FunctionGroupData funcData)
        {
            foreach (MultipleChannel _multiChannel in funcData.liMultipleChannels)
            {
                if (_multiChannel.stUniqueName == condition.stAttributeValue)
                {
                    if (_multiChannel.uiChannelNbr != funcData.uiChannelNbr ||
                        _multiChannel.uiChannelWidth != funcData.uiChannelWidth)
                    {
                        funcData.uiChannelNbr = _multiChannel.uiChannelNbr;
                        funcData.uiChannelWidth = _multiChannel.uiChannelWidth;
                        _bFunctionGroupChange = true;
                    }
                }
            }
        }

        /// <summary>
        /// Only clears both flags. The values and layouts were already written in place to the
        /// images and function group objects.
        /// </summary>
        public void SaveChanges()
        {
            if (_bParameterChange)
            {
                _bParameterChange = false;
            }
            if (_bFunctionGroupChange)
            {
                _bFunctionGroupChange = false;
            }
        }

        /// <summary>
        /// Tests each set on its own and picks the first whose name search returns this exact
        /// parameter instance, so identity rather than name decides. If sets 0 and 2 both contain a
        /// parameter named X and the caller passed set 0's instance, set 0's image is returned.
        /// Returns null when no set matches or the matching set has no image.
        /// </summary>
        private byte[] FindDataImage(SercosPropritaryParameter parameter, string stName)
        {
            for (int i = 0; i < _proparameters.Count; i++)
            {
                if (SearchParameter(new List<SercosPropritaryParameterSet> { _proparameters[i] }, stName) == parameter)
                {
                    return _usrPrm.DataImage.ContainsKey(i) ? _usrPrm.DataImage[i] as byte[] : null;
                }
            }
            return null;
        }

        /// <summary>
        /// Depth-first in set order and then parameter order; the first name match is returned, and
        /// null if none is found.
        /// </summary>
        SercosPropritaryParameter SearchParameter(List<SercosPropritaryParameterSet> parameters, string stName)
        {
            foreach (SercosPropritaryParameterSet _parameterSet in parameters)
            {
                foreach (SercosParameter _sercosParam in _parameterSet.Parameters)
                {
                    SercosPropritaryParameter stPropritaryParam = SearchParameter(_sercosParam, stName);
                    if (stPropritaryParam != null)
                    {
                        return stPropritaryParam;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Name comparison is exact and case-sensitive. Sections are searched recursively, and the
        /// first match found in a child is returned.
        /// </summary>
        SercosPropritaryParameter SearchParameter(SercosParameter sercosParam, string stName)
        {
            if (!sercosParam.IsSection)
            {
                SercosPropritaryParameter _propritaryParam = sercosParam as SercosPropritaryParameter;
                if (_propritaryParam.stParameterName == stName)
                {
                    return _propritaryParam;
                }
            }
            else
            {
                SercosPropritarySection _section = sercosParam as SercosPropritarySection;
                foreach (SercosParameter param in _section.Parameters)
                {
                    SercosPropritaryParameter _propritaryParam = SearchParameter(param, stName);
                    if (_propritaryParam != null)
                    {
                        return _propritaryParam;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// The same container the conditions write into, so callers see the applied values.
        /// </summary>
        public IUsrPrmContainer UsrPrm
        {
            get
            {
                return _usrPrm;
            }
        }
        /// <summary>
        /// The same parameter objects whose visibility and read-only flags the conditions modify.
        /// </summary>
        public List<SercosPropritaryParameterSet> Parameters
        {
            get
            {
                return _proparameters;
            }
        }
        /// <summary>
        /// The function group items whose channel numbers and widths uniquename conditions may have
        /// changed.
        /// </summary>
        public ArrayList FuncGroups
        {
            get
            {
                return _arFuncGroups;
            }
        }
    }
}
