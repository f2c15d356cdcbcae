/*
 * Edits one J1939 signal for a data-bound form. Most properties read and write straight through to
 * a ConfigSignal and raise PropertyChanged under the property's own name. Scaling and Offset are
 * held as text instead; only the IDataErrorInfo indexer parses them and copies the numbers into
 * the signal. A caller therefore has to query validation, through the indexer or Error, before
 * reading Signal.dScaling or Signal.dOffset. Two lazily built key/text lists supply the choices
 * for byte order and data type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    public class CustomSignalModel : INotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>
        /// The signal being edited. SetDefaultValues replaces it, so any reference taken earlier
        /// through Signal then points at the old instance.
        /// </summary>
        ConfigSignal _Signal;
        List<KeyValuePair<bool, string>> _ByteOrderList;
        List<KeyValuePair<J1939Datatype, string>> _DataTypeList;
        /// <summary>
        /// Text copies of the scaling and offset, so input that is not a number can stay in the
        /// form without reaching the signal.
        /// </summary>
        string _sScaling = "1";
        string _sOffset = "0";

        public CustomSignalModel()
        {
            SetDefaultValues();
        }

        /// <summary>
        /// Starts a fresh signal named "Signal": a 1-bit unsigned value with scaling 1 and offset
        /// 0, with the two text fields reset to match. It raises no PropertyChanged, so bound
        /// controls are not told of the new values.
        /// </summary>
        public void SetDefaultValues()
        {
            _Signal = new ConfigSignal();
            _Signal.sName = "Signal";
            _Signal.eDatatype = J1939Datatype.UNSIGNED;
            _Signal.usBitSize = 1;
            _Signal.dScaling = 1;
            _sScaling = _Signal.dScaling.ToString();
            _Signal.dOffset = 0;
            _sOffset = _Signal.dOffset.ToString();
        }

        /// <summary>
        /// Returns the live signal rather than a copy. Edits made through this model's setters show
        /// up on it at once, except Scaling and Offset, which arrive only after validation.
        /// </summary>
        public ConfigSignal Signal
        {
            get { return _Signal;}
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        public UInt32 SPN
        {
            get { return _Signal.uiSPN; }
            set
            {
                _Signal.uiSPN = value;
                NotifyPropertyChanged("SPN");
            }
        }

        public String Name
        {
            get { return _Signal.sName; }
            set
            {
                _Signal.sName = value;
                NotifyPropertyChanged("Name");
            }
        }

        public UInt16 BitSize
        {
            get { return _Signal.usBitSize; }
            set
            {
                _Signal.usBitSize = value;
                NotifyPropertyChanged("BitSize");
            }
        }

        public String Description
        {
            get { return _Signal.sDescription; }
            set
            {
                _Signal.sDescription = value;
                NotifyPropertyChanged("Description");
            }
        }

        public bool Conversion
        {
            get { return _Signal.bEnableConversion; }
            set
            {
                _Signal.bEnableConversion = value;
                NotifyPropertyChanged("Conversion");
            }
        }

        public string Unit
        {
            get { return _Signal.sUnit; }
            set
            {
                _Signal.sUnit = value;
                NotifyPropertyChanged("Unit");
            }
        }

        public string Scaling
        {
            get { return _sScaling; }
            set
            {
                _sScaling = value;
                NotifyPropertyChanged("Scaling");
            }
        }

        public string Offset
        {
            get { return _sOffset; }
            set
            {
                _sOffset = value;
                NotifyPropertyChanged("Offset");
            }
        }

        public bool BigEndian
        {
            get { return _Signal.bBigEndian; }
            set
            {
                _Signal.bBigEndian = value;
                NotifyPropertyChanged("BigEndian");
            }
        }

        public J1939Datatype DataType
        {
            get { return _Signal.eDatatype; }
            set
            {
                _Signal.eDatatype = value;
                NotifyPropertyChanged("DataType");
            }
        }

        /// <summary>
        /// Built on first access and then reused. The key false means little endian and true means
        /// big endian, matching the value held by BigEndian.
        /// </summary>
        public List<KeyValuePair<bool, string>> ByteOrderList
        {
            get
            {
                if (_ByteOrderList == null)
                {
                    _ByteOrderList = new List<KeyValuePair<bool, string>>();
                    _ByteOrderList.Add(new KeyValuePair<bool, string>(false, Strings.ByteOrderLittleEnd));
                    _ByteOrderList.Add(new KeyValuePair<bool, string>(true, Strings.ByteOrderBigEnd));
                }
                return _ByteOrderList;
            }
        }

        /// <summary>
        /// Built on first access and then reused; pairs each of the four offered data types with
        /// its display text.
        /// </summary>
        public List<KeyValuePair<J1939Datatype, string>> DataTypeList
        {
            get
            {
                if (_DataTypeList == null)
                {
                    _DataTypeList = new List<KeyValuePair<J1939Datatype, string>>();
                    _DataTypeList.Add(new KeyValuePair<J1939Datatype, string>(J1939Datatype.UNSIGNED, Strings.Unsigned));
                    _DataTypeList.Add(new KeyValuePair<J1939Datatype, string>(J1939Datatype.SIGNED, Strings.Signed));
                    _DataTypeList.Add(new KeyValuePair<J1939Datatype, string>(J1939Datatype.FLOAT, Strings.Float));
                    _DataTypeList.Add(new KeyValuePair<J1939Datatype, string>(J1939Datatype.DOUBLE, Strings.Double));
                }
                return _DataTypeList;
            }
        }

        #region Interface: IDataErrorInfo
        public string Error
        {
            // Joins the three checks, so it is empty only when scaling and offset both parse and
            // the name is not empty. Reading it also commits the parsed scaling and offset to the
            // signal.
            get { return this["Scaling"] + this["Offset"] + this["Name"]; }
        }

        /// <summary>
        /// Validates one column and, for Scaling and Offset, writes the parsed number into the
        /// signal as a side effect. For example, the text "2.5" sets dScaling to 2.5 and returns an
        /// empty string, while "abc" returns ErrorNoDoubleValue and leaves dScaling at its last
        /// good value. Parsing uses the current culture, so the decimal separator follows the
        /// user's locale. Any other column name returns an empty string.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (columnName == "Scaling")
                {
                    double dValue = 0;
                    if (!double.TryParse(_sScaling, out dValue))
                        return Strings.ErrorNoDoubleValue;
                    Signal.dScaling = dValue;
                }
                else if (columnName == "Offset")
                {
                    double dValue = 0;
                    if (!double.TryParse(_sOffset, out dValue))
                        return Strings.ErrorNoDoubleValue;
                    Signal.dOffset = dValue;
                }
                else if (columnName == "Name" && string.IsNullOrEmpty(Signal.sName))
                    return Strings.ErrorEmptyText;

                return string.Empty;
            }
        }
        #endregion
    }
}
