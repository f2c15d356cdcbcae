/*
 * Tree row for one CIP parameter that reads and writes its value directly in the owning model's
 * byte images. The byte position is the node's section bit offset plus the parameter's bit offset,
 * each divided by 8, in the image UsrPrm holds for the node's index. Parameters with an enum list
 * appear as a choice list whose entries are names or numbers, depending on the model's Symbolic
 * flag; other parameters appear as a number cell. SetValue converts the edited cell back to a
 * number, stores it through PrmDataUtil and raises a change event on the model.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Collections;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    class UsrPrmNode : ITreeTableNode
    {
        private CIPParameter _param;
        private ConfigParameterUsrPrmTreeModel _model;
        /// <summary>
        /// Key into DataImage and DefDataImage: the connection's position in the list, or 0 for an
        /// assembly.
        /// </summary>
        private int _iUsrParamIndex;
        /// <summary>
        /// Bit position where the node's section starts. Only whole bytes count, because it is
        /// divided by 8.
        /// </summary>
        private uint _uiBitOffset;        
        private System.Collections.Hashtable _cellItems = new System.Collections.Hashtable();
        
        public UsrPrmNode(ConfigParameterUsrPrmTreeModel model, CIPParameter param, int iUsrParamIndex, uint uiBitOffset)
        {
            _model = model;
            _param = param;
            _iUsrParamIndex = iUsrParamIndex;
            _uiBitOffset = uiBitOffset;

            //Set CellEditor items
            if (param.enumtypelist != null)
            {
                // Maps each enum value to its text; for duplicate values only the first text is
                // kept. Hashtable enumeration does not follow insertion order, so the choice list
                // order can differ from enumtypelist.
                _cellItems = new Hashtable(param.enumtypelist.Count);
                foreach (EnumType enumType in param.enumtypelist)
                {
                    if (_cellItems.Contains(enumType.usEnumValue) == false)
                        _cellItems.Add(enumType.usEnumValue, enumType.stEnumString);
                }
            }
        }
        #region ITreeTableNode Member

        public int ChildCount
        {
            get
            {
                return 0;
            }
        }

        public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode GetChild(int nIndex)
        {
            // Leaf row with ChildCount 0, so asking for a child throws.
            throw new InvalidOperationException("No children are defined for this kind of node");
        }

        public int GetIndex(PELTELOR.ElreVia.Controls.Controls.ITreeTableNode node)
        {
            return -1;
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case ConfigParameterUsrPrmTreeModel.COLIDX_PARAMETER:
                    return _param.stParameterName;

                case ConfigParameterUsrPrmTreeModel.COLIDX_VALUE:
                    {
                        Byte[] dataImage = _model.UsrPrm.DataImage[_iUsrParamIndex];
                        Byte value = dataImage[_uiBitOffset/8 + _param.uiOffset/8];
                      
                        long lValue = 0;

                        DataType dataType = _param.DataType;      //Aktuellen Datentypen bestimmen
                       
                        // Byte index example: a section offset of 32 bits and a parameter offset
                        // of 16 bits give byte 4 + 2 = 6. The value is decoded from there
                        // according to the parameter's DataType.
                        lValue = PrmDataUtil.GetValue(dataImage, _uiBitOffset/8 + _param.uiOffset / 8, dataType);

                        //Check if this parameter has a enum list. If so return fixed choice cell
                        if (_param.enumtypelist != null && _param.enumtypelist.Count > 0)
                        {
                            // Any exception while building the list, such as a key that does not
                            // unbox as ushort, falls back to the plain number cell below.
                            try
                            {
                                //create enum list
                                int iEnumIndex = 0;
                                ArrayList arEnumValues = new ArrayList();
                                int i = 0;
                                // The list and the selected index come from one pass over the same
                                // table, so the index points at the entry with the matching key,
                                // or at the first entry if none matches. The value is cut to 16
                                // bits before comparing, so 65537 selects the entry with key 1.
                                foreach (DictionaryEntry entry in _cellItems)
                                {
                                    if (_model.Symbolic == true)
                                        arEnumValues.Add(entry.Value);
                                    else
                                        arEnumValues.Add(entry.Key);

                                    //search uplow in string chain to determine selection
                                    if ((ushort)entry.Key == (ushort)lValue)
                                        iEnumIndex = i;
                                    ++i;
                                }
                                return new FixedChoiceCellTreeTableViewCellData(iEnumIndex, arEnumValues);
                            }
                            catch
                            {
                                //fall back in range32 definition
                            }
                        }
                        // Number cell with the decimal text; also used when the enum list is
                        // empty.
                        return new Range32CellTreeTableViewCellData(lValue.ToString(), false);
                    }

                case ConfigParameterUsrPrmTreeModel.COLIDX_DATATYPE:
                    return _param.stDatatype;

                case ConfigParameterUsrPrmTreeModel.COLIDX_DEFAULTVALUE:
                    {
                        Byte[] defDataImage = _model.UsrPrm.DefDataImage[_iUsrParamIndex];
                        Byte value = defDataImage[_uiBitOffset/8 + _param.uiOffset/8];
                        long lValue = 0;
                        DataType dataType = _param.DataType;       //Aktuellen Datentypen bestimmen
                        // Same position rule as the value column, but read from the default image.
                        lValue = PrmDataUtil.GetValue(defDataImage, _uiBitOffset / 8 + _param.uiOffset / 8, dataType);
                      
                        //Check if this parameter has a enum list. If so return table lookup
                        if (_param.enumtypelist != null && _param.enumtypelist.Count > 0)
                        {
                            //search uplow in string chain to determine selection
                            foreach (DictionaryEntry entry in _cellItems)
                            {
                                // Here the key is compared with the full long, so 65537 matches no
                                // key. With no match the decimal string is returned.
                                if ((ushort)entry.Key == lValue)
                                {
                                    if (_model.Symbolic)
                                        return entry.Value;
                                    else
                                        return entry.Key;
                                }
                            }
                        }                       
                        return lValue.ToString();
                    }

                case ConfigParameterUsrPrmTreeModel.COLIDX_HELPSTRING:
                    return _param.stHelpString;
            }
            return null;
        }

        public bool HasChildren
        {
            get
            {
                return false;
            }
        }

        public bool IsEditable(int nColumnIndex)
        {
            // Only the value column of a writable parameter accepts edits.
            if (nColumnIndex == ConfigParameterUsrPrmTreeModel.COLIDX_VALUE && _param.IsReadonly == false)
                return true;
            return false;
        }

        public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode Parent
        {
            get
            {
                // No parent is reported, so the model looks this row up under the root sentinel.
                return null;
            }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            if (nColumnIndex == ConfigParameterUsrPrmTreeModel.COLIDX_VALUE)
            {
                
                Byte[] dataImage = _model.UsrPrm.DataImage[_iUsrParamIndex];
                byte btit = dataImage[_uiBitOffset/8 + _param.uiOffset/8];


                long lValue = 0;
                DataType dataType = _param.DataType;          //Aktuellen Datentypen bestimmen

                // Text is parsed as an IEC integer. If parsing or the Int32 conversion throws,
                // nothing is written and the image keeps its current value.
                if (typeof(Range32CellTreeTableViewCellData).IsAssignableFrom(value.GetType()) == true)
                {
                    Range32CellTreeTableViewCellData cellData = (Range32CellTreeTableViewCellData)value;

                    ILanguageModelManager lmMgr = APEnvironment.LanguageModelMgr as ILanguageModelManager;
                    IConverterFromIEC converter = lmMgr.GetConverterFromIEC();
                    object ivalue = null;
                    TypeClass dstTypeClass = new TypeClass();
                    try
                    {
                        converter.GetInteger(cellData.Value, out ivalue, out dstTypeClass);
                        lValue = Convert.ToInt32(ivalue);
                    }
                    catch
                    {
                        return;
                    }
                }
                else
                {
                    //Falls es einen EnumType gibt, hier muesste der im value enthalten sein
                    if (_param.enumtypelist != null && _param.enumtypelist.Count > 0)
                    {
                        // With an enum list, the edited value must be a choice cell; the cast
                        // throws for any other type.
                        FixedChoiceCellTreeTableViewCellData cellData = (FixedChoiceCellTreeTableViewCellData)value;
                        if (_model.Symbolic == true)
                        {
                            // In symbolic mode the selected text is mapped back to its key. If no
                            // text matches, lValue stays 0.
                            String selectedText = (String)cellData.Items[cellData.Selection];
                            foreach (DictionaryEntry entry in _cellItems)
                            {
                                if ((String)entry.Value == selectedText)
                                    lValue = (ushort)entry.Key;
                            }
                        }
                        else
                        {
                            // Otherwise the list items are the keys themselves.
                            lValue = (ushort)cellData.Items[cellData.Selection];
                        }
                    }
                }

                

                // lValue stays 0 unless a branch above set it, so a value that is neither a number
                // cell nor from an enum parameter writes 0. The write goes to the same byte
                // position GetValue reads, and then a change event for this row is raised.
                PrmDataUtil.SetValue(dataImage, _uiBitOffset / 8 + _param.uiOffset / 8, dataType, lValue);
                _model.RaiseChanged(new TreeTableModelEventArgs(this, nColumnIndex, this));
            }
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }
        #endregion
    }
}
