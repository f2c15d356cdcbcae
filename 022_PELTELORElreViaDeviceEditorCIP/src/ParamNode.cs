/*
 * Adapts one CIPParameter to a row of the tree table, reading and writing the parameter's fields
 * by column index. The constructor builds a map from enumeration values to display strings.
 * GetValue uses that map to turn the stored value into a drop-down choice, or else returns a plain
 * text cell. SetValue writes edits back into the same CIPParameter object, turns a chosen string
 * back into its enumeration value, and then asks the owning model to raise its change event. The
 * node has no children and no parent, so the model always holds it as a root row.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Collections;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    public class ParamNode : ITreeTableNode
    {
        CIPParameter _param;
        private EthernetIPParameterModel _model;

        /// <summary>
        /// These indices match the order in which EthernetIPParameterModel's constructor adds its
        /// columns, so both must change together.
        /// </summary>
        public const int COLUMN_LINE = 0;
        public const int COLUMN_NAME = 1;
        public const int COLUMN_VALUE = 2;
        public const int COLUMN_LENGTH = 3;
        public const int COLUMN_CHECKABORT = 4;
        public const int COLUMN_CHECKJUMP = 5;
        public const int COLUMN_JUMPLINE = 6;
        public const int COLUMN_COMMENT = 7;

        private bool _bReadOnly;
        /// <summary>
        /// Maps usEnumValue to stEnumString. GetValue uses it from value to text, SetValue from
        /// text back to value.
        /// </summary>
        private Hashtable _cellItems = new Hashtable();

        public ParamNode(CIPParameter item, EthernetIPParameterModel model)
        {
            _param = item;
            _model = model;

            // A BOOL parameter with no enumeration list gets FALSE = 0 and TRUE = 1, so it is
            // edited as a drop-down. The entries go into the passed item's own list, so the
            // parameter keeps them after this node is built.
            if (item.stDatatype == "BOOL" && item.enumtypelist == null)
            {
                item.enumtypelist = new List<EnumType>();
            }

            if (item.enumtypelist != null)
            {
                if (item.stDatatype == "BOOL" && item.enumtypelist.Count == 0)
                {
                    EnumType first = new EnumType();
                    EnumType second = new EnumType();

                    first.stEnumString = "FALSE";
                    first.usEnumValue = 0;
                    second.stEnumString = "TRUE";
                    second.usEnumValue = 1;
                    item.enumtypelist.Add(first);
                    item.enumtypelist.Add(second);
                }
                _cellItems = new Hashtable(item.enumtypelist.Count);

                foreach (EnumType enumtype in item.enumtypelist)
                {
                    // When two entries share an enumeration value, the first string is kept and
                    // later ones are ignored.
                    if (!_cellItems.Contains(enumtype.usEnumValue))
                    {
                        _cellItems.Add(enumtype.usEnumValue, enumtype.stEnumString);
                    }
                }
            }
        }

        #region ParameterNode members

        /// <summary>
        /// Retruns paramter data.
        /// </summary>
        public CIPParameter ItemData
        {
            get { return _param; }
            set
            {
                _param = value;
                // The map is rebuilt for the new parameter, but the BOOL defaults are not added
                // here. A null list leaves the previous map in place.
                if (_param.enumtypelist != null)
                {
                    _cellItems = new Hashtable(_param.enumtypelist.Count);
                    foreach (EnumType enumtype in _param.enumtypelist)
                    {
                        if (!_cellItems.Contains(enumtype.usEnumValue))
                        {
                            _cellItems.Add(enumtype.usEnumValue, enumtype.stEnumString);
                        }
                    }

                }
            }
        }

        public bool ReadOnly
        {
            get { return _bReadOnly; }
            set { _bReadOnly = value; }
        }
        #endregion

        #region Implemented members for interface ITreeTableNode

        public object GetValue(int nColumnIndex)
        {
            IConverterToIEC conv = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.SignatureFromIECToElreVia);

            switch (nColumnIndex)
            {
                case COLUMN_LINE:
                    {
                        return _param.uiLine.ToString();
                    }
                case COLUMN_NAME:
                    {
                        return _param.stParameterName;
                    }
                case COLUMN_VALUE:
                    {
                        // The index is found by walking the map in enumeration order until a key
                        // equals the stored value parsed as ushort. Values is enumerated in the
                        // same order, so the index points at that value's string. For example,
                        // stored "1" with entries 0/FALSE and 1/TRUE selects TRUE. Text that does
                        // not parse counts as 0.
                        if (null != _param.enumtypelist && _param.enumtypelist.Count > 0)
                        {
                            try
                            {
                                ushort uiValue = 0;
                                ushort.TryParse(_param.stValue, out uiValue);
                                int iEnum = 0;
                                foreach (DictionaryEntry item in _cellItems)
                                {
                                    if ((ushort)item.Key == uiValue)
                                    {
                                        break;
                                    }
                                    iEnum++;
                                }
                                return new FixedChoiceCellTreeTableViewCellData(iEnum, _cellItems.Values);
                            }
                            catch
                            {
                                // try to aviod throw exception.
                            }
                        }
                        // Parameters without enumeration entries, or whose drop-down build threw,
                        // are shown as text and edited through the Range32 branch of the editor.
                        return new Range32CellTreeTableViewCellData(_param.stValue, false);
                    }
                case COLUMN_LENGTH:
                    {
                        // byDataSize is in bytes and is shown in bits: 4 becomes 32.
                        return _param.byDataSize * 8;
                    }
                case COLUMN_CHECKABORT:
                    {
                        return _param.bAbortWhenError;
                    }
                case COLUMN_CHECKJUMP:
                    {
                        return _param.bJumpLineWhenError;
                    }
                case COLUMN_JUMPLINE:
                    {
                        return _param.uiJumpLine;
                    }
                case COLUMN_COMMENT:
                    {
                        return _param.stComment;
                    }
                default: throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        /// <summary>
        /// A parameter row is always a leaf.
        /// </summary>
        public bool HasChildren
        {
            get { return false; }
        }

        public int ChildCount
        {
            get { return 0; }
        }
        public virtual void RemoveChild(ParamNode node)
        {
        }

        public void SetValue(int nColumnIndex, object value)
        {
            bool bDirty = false;
            if (COLUMN_VALUE == nColumnIndex)
            {
                if (typeof(FixedChoiceCellTreeTableViewCellData).IsAssignableFrom(value.GetType()))
                {
                    FixedChoiceCellTreeTableViewCellData cellValue = (FixedChoiceCellTreeTableViewCellData)value;
                    // The selected text is searched among the map's strings, and the matching key
                    // is written as stValue in decimal. The loop has no break, so if two values
                    // share a string, the last one enumerated wins.
                    string sValue = (string)cellValue.Items[cellValue.Selection];
                    foreach (DictionaryEntry item in _cellItems)
                    {
                        if ((string)item.Value == sValue)
                        {
                            _param.stValue = item.Key.ToString();
                        }
                    }
                }
                else
                {
                    // Any other value is stored through its ToString result.
                    _param.stValue = value.ToString();
                }

                bDirty = true;
            }

            if (COLUMN_COMMENT == nColumnIndex)
            {
                _param.stComment = value.ToString();
                bDirty = true;
            }

            if (COLUMN_CHECKABORT == nColumnIndex)
            {
                _param.bAbortWhenError = (bool)value;
                bDirty = true;
            }

            if (COLUMN_CHECKJUMP == nColumnIndex)
            {
                _param.bJumpLineWhenError = (bool)value;
                bDirty = true;
            }
            if (COLUMN_JUMPLINE == nColumnIndex)
            {
                // The value must be a boxed uint, or the cast throws.
                _param.uiJumpLine = (uint)value;
                bDirty = true;
            }

            // Each accepted change is passed to the model. Because Parent is null, the model finds
            // this row through its sentinel.
            if (bDirty)
            {
                _model.RaiseChanged(this);
                return;
            }
            // Line, name and length columns reach this throw. SetValue does not consult IsEditable
            // or ReadOnly itself.
            throw new InvalidOperationException("This cell is read-only.");
        }

        public int GetIndex(ITreeTableNode node)
        {
            // Returns -1 because this node has no children to find.
            return -1;
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }



        /// <summary>
        /// Returns the child node stored at the specified index.
        /// </summary>
        /// <param name="nIndex">The index of the child node to return.</param>
        /// <returns>Returns the child node stored at the specified index.</returns>
        public ITreeTableNode GetChild(int nIndex)
        {
            // With no children, every index is out of range.
            throw new ArgumentOutOfRangeException("nIndex");
        }

        public bool IsEditable(int nColumnIndex)
        {
            if (COLUMN_VALUE == nColumnIndex)
            {
                return true;
            }
            if (COLUMN_COMMENT == nColumnIndex)
            {
                return true;
            }
            if (COLUMN_CHECKABORT == nColumnIndex)
            {
                return true;
            }
            if (COLUMN_CHECKJUMP == nColumnIndex)
            {
                return true;
            }
            // The jump line can be edited only while the jump-on-error box is checked.
            if (COLUMN_JUMPLINE == nColumnIndex && _param.bJumpLineWhenError)
            {
                return true;
            }
            return false;
        }

        #endregion

        public ITreeTableNode Parent
        {
            // A null Parent makes the model treat this node as a root. RaiseChanged and RemoveNode
            // therefore take their sentinel branch.
            get { return null; }
        }
    }
}
