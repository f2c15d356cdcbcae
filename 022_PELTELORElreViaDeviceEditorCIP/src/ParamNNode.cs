/*
 * A leaf row of the parameter table that wraps one CIPParameter and reads or writes its fields
 * column by column. The constructor normalises BOOL parameters by supplying FALSE/TRUE enumeration
 * entries. It also builds a map from enumeration values to text and a map from the indices 0 to 14
 * to the fixed data-type names. GetValue returns the data type as a fixed-choice cell whose
 * selection index points into that name list. SetValue writes edits straight into the parameter
 * and reports them through ParamNModel.RaiseChanged. The node has no parent and no children, so
 * the model always locates it through the sentinel.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    public class ParamNNode : ITreeTableNode
    {
        /// <summary>
        /// The wrapped parameter itself; SetValue changes its fields in place, so the caller's
        /// object sees every edit.
        /// </summary>
        CIPParameter _param = null;        
        private ParamNModel _model;
        private bool _bReadOnly = false;
        /// <summary>
        /// Maps usEnumValue to stEnumString, and is rebuilt from enumtypelist by the constructor
        /// and the ItemData setter.
        /// </summary>
        private Hashtable _cellItems = new Hashtable();
        private Hashtable _dataTypeItems = new Hashtable();
        /// <summary>
        /// The position of each name here becomes its integer key in _dataTypeItems, from BIT as 0
        /// to LREAL as 14.
        /// </summary>
        private string[] _stDataTypes = 
        {"BIT"     ,
        "BOOL"    ,
        "BYTE"    ,
        "INT"     ,
        "UINT"    ,
        "USINT"   ,
        "SINT"    ,
        "DINT"    ,
        "UDINT"   ,
        "LINT"    ,
        "WORD"    ,
        "DWORD"   ,
        "LWORD"   ,        
        "REAL"    ,
        "LREAL"}; 
        
        public ParamNNode(CIPParameter item, ParamNModel model)
        {
            _param = item;
            _model = model;
          
            // A BOOL parameter without a list gets an empty one, so the next block always supplies
            // its two entries.
            if ((item.stDatatype == "BOOL") && (item.enumtypelist == null))
                item.enumtypelist = new System.Collections.Generic.List<EnumType>();
            
            if (item.enumtypelist != null)
            {
                // Only an empty list receives the defaults FALSE = 0 and TRUE = 1; a BOOL list
                // that already has entries is left as it is.
                if ((item.stDatatype == "BOOL") && (item.enumtypelist.Count == 0))
                {
                    EnumType enquiry0 = new EnumType();
                    EnumType enquiry1 = new EnumType();
                    enquiry0.stEnumString = "FALSE";
                    enquiry0.usEnumValue = 0;
                    enquiry1.stEnumString = "TRUE";
                    enquiry1.usEnumValue = 1;
                    item.enumtypelist.Add(enquiry0);
                    item.enumtypelist.Add(enquiry1);
                }
                _cellItems = new Hashtable(item.enumtypelist.Count);
                foreach (EnumType enqNode in item.enumtypelist)
                {
                    // On a duplicate value the first string wins; with (1, "On") followed by (1,
                    // "Enabled"), key 1 maps to "On".
                    if (!_cellItems.Contains(enqNode.usEnumValue))
                    {
                        _cellItems.Add(enqNode.usEnumValue, enqNode.stEnumString);
                    }
                }
            }
            // Keys are the array positions 0 to 14, matching the order of _stDataTypes.
            _dataTypeItems = new Hashtable(_stDataTypes.Length);
            int iIndex = 0;
            foreach (string stDatType in _stDataTypes)
            {
                _dataTypeItems.Add(iIndex, stDatType);
                iIndex++;
            }
        }

        public object GetValue(int nColumnIndex)
        {
            APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.ShortNames);
            ParamNColumnIndex iColumn = (ParamNColumnIndex)nColumnIndex;
            switch (iColumn)
            {
                case ParamNColumnIndex.Name:
                    return _param.stParameterName;
                case ParamNColumnIndex.DataType:
                    {
                        try
                        {
                            // Converts the CIP type name to its IEC name. The loop then counts the
                            // entries visited before that name is found. If no entry matches, the
                            // count ends at the number of entries, 15.
                            string stDataType = CIPHelper.MapCIPTypeToIECType(_param.stDatatype);
                            int iSelection = 0;
                            foreach (DictionaryEntry datatype in _dataTypeItems)
                            {
                                if (datatype.Value.ToString() == stDataType)
                                {
                                    break;
                                }
                                iSelection++;
                            }
                            
                            // The cell carries the counted selection index together with every
                            // type name as the choice list.
                            return new FixedChoiceCellTreeTableViewCellData(iSelection, _dataTypeItems.Values);
                        }
                        catch{}
                        // Reached when the mapping or the cell construction throws; the raw CIP
                        // type string is then shown instead.
                        return new Range32CellTreeTableViewCellData(_param.stDatatype, false);
                    }
                case ParamNColumnIndex.BitSize:
                    // The bit size is shown as decimal text and parsed back by SetValue.
                    return _param.uiBitSize.ToString();
                case ParamNColumnIndex.Description:
                    return _param.stHelpString;
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        /// <summary>
        /// Each recognised column writes its field and then raises a change through the model. Any
        /// other column index changes nothing and throws InvalidOperationException.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            bool bChanged = true;
            if (nColumnIndex == (int)ParamNColumnIndex.Name)
            {
                _param.stParameterName = value.ToString();
            }
            else if ((int)ParamNColumnIndex.DataType == nColumnIndex)
            {                
                // When the value comes from the choice list, the type and bit size are rewritten
                // only if the selected name differs. The bit size is then derived from the new
                // type by DataTypeHelper.
                if (typeof(FixedChoiceCellTreeTableViewCellData).IsAssignableFrom(value.GetType()))
                {
                    FixedChoiceCellTreeTableViewCellData val = (FixedChoiceCellTreeTableViewCellData)value;

                    String sVar = (String)val.Items[val.Selection];
                    if (_param.stDatatype.Equals(sVar) == false)
                    {
                   
                        _param.stDatatype = (String)val.Items[val.Selection];
                        _param.uiBitSize = DataTypeHelper.GetDataTypeBitSize(_param.stDatatype);
                    }
                    
                }
                else
                {
                    // A plain value replaces the type string as text and leaves uiBitSize
                    // unchanged.
                    _param.stDatatype = value.ToString();
                }
                bChanged = true;
            }
            else if ((int)ParamNColumnIndex.BitSize == nColumnIndex)
            {
                // Convert.ToUInt32 throws FormatException for non-numeric text and
                // OverflowException for values outside the unsigned range, such as "-1". In either
                // case the parameter stays unchanged and no event is raised.
                _param.uiBitSize = Convert.ToUInt32(value);
            }
            else if ((int)ParamNColumnIndex.Description == nColumnIndex)
            {
                _param.stHelpString = value.ToString();
            }            
            else
            {
                bChanged = false;
            }
            if (bChanged == true)
            {
                _model.RaiseChanged(this);
            }
            else
            {
                throw new InvalidOperationException("This cell is read-only.");
            }
        }

        /// <summary>
        /// Name, bit size and description are editable. The data type column and any unknown index
        /// are not, even though SetValue accepts a data type value. The ReadOnly flag is not
        /// consulted here.
        /// </summary>
        public bool IsEditable(int nColumnIndex) 
        {
            if(nColumnIndex == (int)ParamNColumnIndex.Name)
             {
                 return true;
            }
            else if ((int)ParamNColumnIndex.DataType == nColumnIndex)
                    {
                        return false; 
                    }
             else if ((int)ParamNColumnIndex.BitSize == nColumnIndex)
                {
                    return true;  
                    }
                    else if ((int)ParamNColumnIndex.Description == nColumnIndex)
                    {
                        return true;
                    }
            
            return false; 
        }

        /// <summary>
        /// Leaf node: there are no children to remove.
        /// </summary>
        public virtual void RemoveChild(ParamNNode node) 
        {
            return;
        }
        
        /// <summary>
        /// Returns -1 for any node, since this node holds no children.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            return (-1);
        }
        
        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }
        
        /// <summary>
        /// Throws for every index, because ChildCount is always 0.
        /// </summary>
        public ITreeTableNode GetChild(int nIndex)
        {
            throw new ArgumentOutOfRangeException("nIndex");
        }
        
        /// <summary>
        /// Always null, which makes ParamNModel treat this node as a root row found through its
        /// sentinel.
        /// </summary>
        public ITreeTableNode Parent
        {
            get
            {
                return null;
            }
        }

        public CIPParameter ItemData
        {
            get
            {
                return _param;
            }
            // Rebuilds the value-to-text map only when the new parameter has an enumeration list;
            // otherwise the previous map is kept. Unlike the constructor, no BOOL defaults are
            // added.
            set
            {
                _param = value;
                if (_param.enumtypelist != null)
                {
                    _cellItems = new Hashtable(_param.enumtypelist.Count);
                    foreach(EnumType enqNode in _param.enumtypelist)
                    { 
                        if(!_cellItems.Contains(enqNode.usEnumValue))
                        {
                            _cellItems.Add(enqNode.usEnumValue, enqNode.stEnumString);
                        }
                    }
                }
            }
        }

        public bool ReadOnly
        {
            get
            {
                return _bReadOnly;
            }
            set 
            { 
                _bReadOnly = value; 
            }
        }

        
        public bool HasChildren 
        {
            get 
            {
                return false;
            }
        }

        
        public int ChildCount 
        {
            get 
            {
                return 0; 
            }
        }
    }
}
