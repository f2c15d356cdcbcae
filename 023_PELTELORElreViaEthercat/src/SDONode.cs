/*
 * Presents one SDO startup entry as a leaf row of the tree table and converts its fields to cell
 * values and back. GetValue and SetValue first turn the view column into a fixed column constant
 * through the owning model, then read or write the matching field of the wrapped item. A
 * successful write asks the model to raise a change event for the row. The value column becomes a
 * fixed-choice list when the entry has enumeration texts, a real cell when its data type mentions
 * real, and otherwise an integer range cell whose limits come from the bit size or the parsed
 * type. IsEditable decides which cells may be opened for editing.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System;
using System.Collections;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Ethercat
{
    class SDONode : ITreeTableNode
    {
        /// <summary>
        /// SetValue writes edits into this item's fields.
        /// </summary>
        private SDOITEM _node;
        private RemoteDeviceSDOConfigModel _model;
        /// <summary>
        /// Logical column numbers, independent of which columns the view shows;
        /// RemoteDeviceSDOConfigModel.MapColumn translates view columns into them.
        /// </summary>
        internal const int COLUMN_LINE = 0;
        internal const int COLUMN_INDEX = 1;
        internal const int COLUMN_NAME = 2;
        internal const int COLUMN_VALUE = 3;
        internal const int COLUMN_LENGTH = 4;
        internal const int COLUMN_CHECKABORT = 5;
        internal const int COLUMN_CHECKJUMP = 6;
        internal const int COLUMN_JUMPLINE = 7;
        internal const int COLUMN_COMMENT = 8;
        /// <summary>
        /// Starts from the item's flag but can be changed without touching the item. While it is
        /// set, the renderers grey the row and IsEditable refuses every cell.
        /// </summary>
        private bool _bReadOnly;
        public SDONode(SDOITEM item, RemoteDeviceSDOConfigModel model)
        {
            _node = item;
            _model = model; 
            _bReadOnly = item.bReadOnly;
        }

        public SDOITEM ItemData
        {
            get { return _node; }
        }

        public bool ReadOnly
        {
            get { return _bReadOnly; }
            set { _bReadOnly = value; }
        }

        #region ITreeTableNode Members

        public object GetValue(int nColumn)
        {
            int nC = _model.MapColumn(nColumn);

            // Fetched on every call, although only the non-Sercos index column uses it.
            IConverterToIEC m_converter = (IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Identifier);

            switch (nC)
            {
                case SDONode.COLUMN_LINE:
                    return _node.uiLine.ToString();
                case SDONode.COLUMN_INDEX:
                    if (_model.IsSercos)
                    {
                        // Only the low 16 bits of uiIndex go into the IDN.
                        IDN idn = new IDN();
                        idn.Bin = (ushort)_node.uiIndex;
                        return idn.ToString();
                    }
                    else
                    {
                        string sIndex = m_converter.GetInteger(_node.uiIndex, TypeClass.T_INT);
                        string sSubIndex = m_converter.GetInteger(_node.usSubIndex, TypeClass.T_SINT);
                        // A one-character subindex gets a leading zero, so subindex "1" becomes
                        // "01" before being joined to the index with a colon.
                        sSubIndex = sSubIndex.PadLeft(2, '0');
                        sIndex = sIndex + ":" + sSubIndex;
                        return sIndex;
                    }
                            
                case SDONode.COLUMN_NAME:
                    return _node.sName;
            	case SDONode.COLUMN_VALUE:
                    // Finds the position of the current value among the enumeration entries: by
                    // key when sValue parses as an integer, otherwise by case-insensitive text. If
                    // nothing matches, the position equals the entry count, which the editor shows
                    // as no selection.
                    if (_node.htEnumTexts != null && _node.htEnumTexts.Count > 0)
                    {
                        try
                        {
                            int iEnumCounter = 0;
                            int iIntegerValue = 0;
                            if (Int32.TryParse(_node.sValue, out iIntegerValue))
                            {
                                foreach (DictionaryEntry dictEntry in _node.htEnumTexts)
                                {
                                    if ((Int32)dictEntry.Key == iIntegerValue)
                                    {
                                        break;
                                    }
                                    iEnumCounter++;
                                }
                            }
                            else
                            {
                                foreach (DictionaryEntry dictEntry in _node.htEnumTexts)
                                {
                                    if (String.Compare(dictEntry.Value.ToString(), _node.sValue, StringComparison.InvariantCultureIgnoreCase) == 0)
                                    {
                                        break;
                                    }
                                    iEnumCounter++;
                                }
                            }
                            // The position is used as an index into Values, so it relies on the
                            // entries and Values being enumerated in the same order.
                            return new FixedChoiceCellTreeTableViewCellData(iEnumCounter, _node.htEnumTexts.Values);
                        }
                        catch
                        {
                        }
                    }
                    // Reached when there are no enumeration texts or building the choice list
                    // threw. A data type containing "real" in any case, such as "LREAL", gets an
                    // unlimited real cell.
                    if (_node.sDataType.ToLowerInvariant().Contains("real"))
                    {
                        return new RealCellTreeTableViewCellData(_node.sValue);
                    }
                    long uiHi = long.MaxValue;
                    long uiLo = long.MinValue;
                    bool isSigned = true;

                    // Without a data type, the range comes from the low byte of uiSize: a size of
                    // 8 gives a high limit of 255 and a low limit of -128, and the cell is marked
                    // unsigned.
                    if (_node.sDataType == "")
                    {
                        byte bySize = (byte)_node.uiSize;
                        uiHi = (1L << bySize) - 1L;
                        uiLo = -(1L << (bySize - 1));
                        isSigned = false;
                    }
                    else
                    {
                        // The data type text is parsed as a type declaration. Signedness always
                        // comes from it, but the limits do so only when the type info supports
                        // range queries; otherwise the full long range stays.
                        ICompiledType type = APEnvironment.LanguageModelMgr.CreateParser(APEnvironment.LanguageModelMgr.CreateScanner(_node.sDataType, false, false, false, false)).ParseTypeDeclaration();
                        isSigned = ((ILanguageModelManager3)APEnvironment.LanguageModelMgr).TypeInfo.IsSigned(type.Class);
                        if (((ILanguageModelManager3)APEnvironment.LanguageModelMgr).TypeInfo is ITypeInfo3)
                        {
                            uiHi = (long)(((ILanguageModelManager3)APEnvironment.LanguageModelMgr).TypeInfo as ITypeInfo3).GetTypeRangeHigh(type.Class);
                            uiLo = (long)(((ILanguageModelManager3)APEnvironment.LanguageModelMgr).TypeInfo as ITypeInfo3).GetTypeRangeLow(type.Class);
                        }
                    }
                    // RangeConverter is handed to the cell as its text converter.
                    return new Range32CellTreeTableViewCellData(_node.sValue, uiLo, uiHi, isSigned, RangeConverter);
                case SDONode.COLUMN_LENGTH:
                    return _node.uiSize;
                
                case SDONode.COLUMN_CHECKABORT:
                    return _node.bAbortWhenError;
                
                case SDONode.COLUMN_CHECKJUMP:
                    return _node.bJumpLineWhenError;
                
                case SDONode.COLUMN_JUMPLINE:
                    return _node.uiJumpLine;
                
                case SDONode.COLUMN_COMMENT:
                    return _node.sComment;
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
                }
        }
        /// <summary>
        /// Reads stValue as an IEC integer literal and converts it to a 32-bit signed or unsigned
        /// value. A failed parse, or a value that does not fit the chosen type, throws the
        /// not-allowed error.
        /// </summary>
        private long RangeConverter(string stValue, bool bSigned)
        {
            IConverterFromIEC converter = (IConverterFromIEC)APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            object value = default(object);
            TypeClass type = default(TypeClass);
            try
            {
                converter.GetInteger(stValue, out value, out type);
                if (bSigned)
                {
                    return Convert.ToInt32(value);
                }
                else
                {
                    return Convert.ToUInt32(value);
                }
            }
            catch
            {
                throw new Exception(Strings.Error_Value_not_allowed);
            }
        }

        /// <summary>
        /// Rows are leaves: they have no children and no parent, GetIndex returns -1 and GetChild
        /// always throws.
        /// </summary>
        public bool HasChildren
        {
            get { return false; }
        }

        public int ChildCount
        {
            get { return 0; }
        }

        public virtual void RemoveChild(SDONode node)
        {
            return;
        }

        #endregion

        #region GenericInplaceCell Members

        public void SetValue(int nColumn, object value)
        {
            int nC = _model.MapColumn(nColumn);
            bool bChanged = false;

            // Only the value, comment, abort, jump and next-line columns can be written; any other
            // column throws without changing anything.
            if (nC == SDONode.COLUMN_VALUE)
            {
                if (typeof(FixedChoiceCellTreeTableViewCellData).IsAssignableFrom(value.GetType()))
                {
                    FixedChoiceCellTreeTableViewCellData fcct = (FixedChoiceCellTreeTableViewCellData)value;
                    // The chosen text is matched back to its entry and that entry's key is stored,
                    // so choosing an item whose key is 3 sets sValue to "3". If several entries
                    // share the text, the last one enumerated wins.
                    string text = (string)fcct.Items[fcct.Selection];
                    foreach (DictionaryEntry dictEntry in _node.htEnumTexts)
                    {
                        if ((string)dictEntry.Value == text)
                        {
                            _node.sValue = dictEntry.Key.ToString();
                        }
                    }
                }
                else
                {
                    // After the round trip, sValue holds whatever form the config conversion gives
                    // back, not necessarily the typed text.
                    _node.sValue = value.ToString();
                    
                    // Execute a round trip to verify the value
                    string stConvertedVal = XMLFileHelper.ConvertSDOValueToConfig(_node);
                    _node.sValue = XMLFileHelper.ConvertSDOValueFromConfig(_node, stConvertedVal);
                }

                bChanged = true;
            }

            if (nC == SDONode.COLUMN_COMMENT)
            {
                _node.sComment = value.ToString();
                bChanged = true;
            }
            if (nC == SDONode.COLUMN_CHECKABORT)
            {
                _node.bAbortWhenError = (bool)value;
                bChanged = true;
            }
            if (nC == SDONode.COLUMN_CHECKJUMP)
            {
                _node.bJumpLineWhenError = (bool)value;
                bChanged = true;
            }
            if (nC == SDONode.COLUMN_JUMPLINE)
            {
                // The value must be a boxed uint; any other boxed type throws
                // InvalidCastException.
                _node.uiJumpLine = (uint)value;
                bChanged = true;
            }
            if (bChanged)
            {
                // The change is reported through the model, so the model's listeners see the edit.
                _model.RaiseChanged(this);
            }
            else
                throw new InvalidOperationException("This cell is read-only.");
        }

        #endregion

        #region ITreeTableNode Members

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            throw new ArgumentOutOfRangeException("nIndex");
        }

        #endregion

        #region ITreeTableViewCellEditable Members

        public bool IsEditable(int nColumn)
        {
            int nC = _model.MapColumn(nColumn);
            // Read-only rows refuse every cell, comments included.
            if (this.ReadOnly)
            { return false; }

            // The permitted values are limited in this behaviour
            if (nC == SDONode.COLUMN_VALUE && !_node.bCompleteAccess)
            {
                // Value cells open only for entries without complete access whose data type does
                // not mention array; complete-access entries fall through to false.
                if (_node.sDataType.ToLowerInvariant().Contains("array"))
                {
                    return false;
                }
                else
                    return true;
            }
            if (nC == SDONode.COLUMN_COMMENT)
            {
                return true;
            }
            if (nC == SDONode.COLUMN_CHECKABORT)
            {
                return true;
            }
            if (nC == SDONode.COLUMN_CHECKJUMP)
            {
                return true;
            }
            // The next-line cell opens only while jump-on-error is checked, so unchecking the jump
            // box locks it again.
            if (nC == SDONode.COLUMN_JUMPLINE && _node.bJumpLineWhenError)
            {
                return true;
            }
            return false;
        }
        #endregion
        #region ITreeTableNode Members


        /// <summary>
        /// Always null, which makes the model treat every row as a root row.
        /// </summary>
        public ITreeTableNode Parent
        {
            get { return null; }
        }
        #endregion
    }
}
