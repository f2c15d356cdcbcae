/*
 * Tree row for one typed parameter inside a record. Its Ref entry describes the data type,
 * position, default and allowed values. Every column value is worked out on request: the current
 * value is decoded from the shared live RecordData bytes each time, so changes made through other
 * nodes show up on the next read. Help text and symbolic enum values are looked up in the profile
 * once, in the constructor.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.GSDML;

namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
    class UsrPrmNode : RecordDataNode
    {
        private RecordDataRefT _recordDataRef;
        public RecordDataRefT RecordDataRef { get { return _recordDataRef; } }
        private List<KeyValuePair<IConvertible, string>> enumValues = new List<KeyValuePair<IConvertible, string>>();
        private string tooltip = string.Empty;

        internal UsrPrmNode(PNIOUsrPrmTreeModel model, ITreeTableNode parent, ISO15745Profile gsd, Submodule submodule, RecordData recordData, RecordDataRefT recordDataRef)
            : base(model, parent, gsd, submodule, recordData)
        {
            _recordDataRef = recordDataRef;
            // Without a ValueItemTarget, the tooltip stays empty and there are no enum values.
            if (recordDataRef.ValueItemTarget != null)
            {
                ValueItemT valueItem = gsd.GetValueItem(recordDataRef.ValueItemTarget);
                if (valueItem != null && valueItem.Help != null)
                {
                    Tooltip = gsd.GetExternalText(valueItem.Help.TextId);
                }

                DataRef dataRef = DataRef.Create(recordDataRef);
                if (dataRef.IsNumeric)
                {
                    // Enum values are built only for numeric types. Other types keep the empty
                    // list set at the field.
                    enumValues = dataRef.CreateEnumValues(gsd);
                }
            }
        }

        public List<KeyValuePair<IConvertible, string>> EnumValues
        {
            get
            {
                return enumValues;
            }
            set
            {
                enumValues = value;
            }
        }

        public string Tooltip
        {
            get
            {
                return tooltip;
            }
            set
            {
                tooltip = value;
            }
        }

        public override object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == ColumnConfig.NAME)
            {
                return Gsd.GetExternalText(_recordDataRef.TextId);
            }
            else if (nColumnIndex == ColumnConfig.VALUE)
            {
                return GetValue();
            }
            else if (nColumnIndex == ColumnConfig.DATATYPE)
            {
                return _recordDataRef.DataType.ToString();
            }
            else if (nColumnIndex == ColumnConfig.BYTEOFFSET)
            {
                return _recordDataRef.ByteOffset.ToString();
            }
            else if (nColumnIndex == ColumnConfig.BITOFFSET)
            {
                // Bit offset and bit length mean something only for Bit and BitArea, so other
                // types show an empty cell.
                if (_recordDataRef.DataType == RefTypeEnumT.BitArea || _recordDataRef.DataType == RefTypeEnumT.Bit)
                {
                    return _recordDataRef.BitOffset.ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            else if (nColumnIndex == ColumnConfig.BITLENGTH)
            {
                if (_recordDataRef.DataType == RefTypeEnumT.BitArea || _recordDataRef.DataType == RefTypeEnumT.Bit)
                {
                    return _recordDataRef.BitLength.ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            else if (nColumnIndex == ColumnConfig.DEFAULT)
            {
                return GetDefaultValue();
            }
            else if (nColumnIndex == ColumnConfig.ALLOWEDVALUE)
            {
                if (_recordDataRef.AllowedValues != null)
                {
                    return _recordDataRef.AllowedValues.ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            else if (nColumnIndex == ColumnConfig.DESCRIPTION)
            {
                return Tooltip;
            }

            // Returns null for any column index not handled above.
            return null;
        }

        /// <summary>
        /// Gets the value of the node
        /// </summary>
        /// <returns></returns>
        private object GetValue()
        {
            // Decodes the value in place from the shared record bytes at the Ref's offset.
            // Model.Symbolic chooses between symbolic enum text and the plain number.
            var encoder = new ValueEncoder(RecordData.data);
            var dataRef = DataRef.Create(RecordDataRef);
            ValueFormatter formatter = new ValueFormatter(Gsd);
            formatter.SymbolicValues = Model.Symbolic;
            return formatter.FormatIEC(dataRef, encoder);
        }

        /// <summary>
        /// Returns an empty string when the Ref has no default or the default cannot be formatted
        /// for its data type. Formatting exceptions are swallowed so that one bad default does not
        /// break the row display.
        /// </summary>
        private object GetDefaultValue()
        {
            DataRef dataRef = DataRef.Create(RecordDataRef);
            ValueFormatter formatter = new ValueFormatter(Gsd);
            formatter.SymbolicValues = Model.Symbolic;
            string value = RecordDataRef.DefaultValue;
            if (!string.IsNullOrEmpty(value))
            {
                try
                {
                    return formatter.FormatIEC(dataRef, value);
                }
                catch (Exception)
                { }
            }

            return string.Empty;
        }

        public override void SetValue(int nColumnIndex, object value)
        {
            // On a non-null VALUE commit, announces a change to RecordData and raises a tree
            // change for this row under its parent, so that views re-read the value.
            if (nColumnIndex == ColumnConfig.VALUE && value != null)
            {
                Model.NotifyPropertyChanged("RecordData");
                Model.RaiseChanged(new TreeTableModelEventArgs(Parent, nColumnIndex, this));
            }
        }

        public override bool IsEditable(int nColumnIndex)
        {
            // Only the VALUE column can be edited, and only for Refs marked Changeable.
            if (nColumnIndex == ColumnConfig.VALUE && _recordDataRef.Changeable)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Redraws the VALUE cell after the record bytes have been changed from elsewhere, for
        /// example after group defaults are applied.
        /// </summary>
        internal void UpdateValue()
        {
            _model.RaiseChanged(new TreeTableModelEventArgs(this.Parent, ColumnConfig.VALUE, this));
        }
    }
}
