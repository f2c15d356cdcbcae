/*
 * Holds a real-number cell value as text, together with lower and upper limits and a
 * text-to-double converter. Validate and Trim both run the text through the converter: Validate
 * checks the result against the limits, and Trim clamps it to them. The editor calls them when
 * accepting an edit and then builds a new instance with the same limits and converter. Without a
 * supplied converter, the text is read as an IEC literal through the language model.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Ethercat
{
    public class RealCellTreeTableViewCellData : GenericCellTreeTableViewCellData
    {
        public delegate double RealValueConverter(string stValue);

        double _dMin;
        double _dMax;
        string _stValue;
        RealValueConverter _converter;

        public RealCellTreeTableViewCellData(string stValue, double dMin, double dMax, RealValueConverter converter)
        {
            Initialize(stValue, dMin, dMax, converter);
        }

		public RealCellTreeTableViewCellData(string stValue)
		{
            // Without limits the whole double range is allowed, so only text the converter rejects
            // fails.
            Initialize(stValue, double.MinValue, double.MaxValue, null);
		}

        private void Initialize(string stValue, double dMin, double dMax, RealValueConverter converter)
        {
            _converter = converter;
            // A null converter falls back to DefaultConverter, so Validate and Trim always have
            // one to call.
            if (_converter == null)
            {
                _converter = new RealValueConverter(DefaultConverter);
            }

            _stValue = stValue;
            _dMin = dMin;
            _dMax = dMax;
        }

        public override GenericCellDataType Type
        {
            get { return GenericCellDataType.Real; }
        }

        override public string ToString()
        {
            try
            {
                return _stValue.ToString();
            }
            catch
            {
                
            }
            return String.Empty;
        }

        public double Min
        {
            get { return _dMin; }
        }

        public double Max
        {
            get { return _dMax; }
        }

        /// <summary>
        /// Text the converter cannot read makes this throw instead of returning false.
        /// </summary>
        public bool Validate(string stValue)
        {
            double dtempVal = 0;
            dtempVal = _converter(stValue);

            if (dtempVal < _dMin || dtempVal > _dMax)
            {
                return false;
            }

            return true;
        }

        public string Trim(string stValue)
        {
            double dtempVal = _converter(stValue);

            if (dtempVal < _dMin)
            {
                dtempVal = _dMin;
            }
            else if (dtempVal > _dMax)
            {
                dtempVal = _dMax;
            }

            // Example with limits 0..10: "12" becomes "10", "-1" becomes "0", and "4.5" comes back
            // in the double's own formatting.
            return dtempVal.ToString();
        }

        public string Value
        {
            get { return _stValue; }
        }

		override public int CompareTo(object obj)
		{
			// Compares the texts, not the numbers, so "10" sorts before "9".
			return ToString().CompareTo(obj.ToString());
		}

        public RealValueConverter Converter
        {
            get { return _converter; }
        }

		double DefaultConverter(string stValue)
		{
            PELTELOR.ElreVia.Core.LanguageModel.IConverterFromIEC converter = (ElreVia.Core.LanguageModel.IConverterFromIEC)APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            object value = default(object);
            PELTELOR.ElreVia.Core.LanguageModel.TypeClass type = default(ElreVia.Core.LanguageModel.TypeClass);
            try
            {
            	// A comma decimal separator is turned into a point, so "1,5" is read as the
            	// literal 1.5.
            	if(stValue.Contains(","))
            	{
            		stValue = stValue.Replace(',','.');
            	}
                converter.GetLiteralValue(stValue, out value, out type);
                return Convert.ToDouble(value);
            }
            catch
            {
            	// Every conversion failure is reported with the same not-allowed message,
            	// including null text, whose Contains call throws inside the try.
            	throw new Exception(Strings.Error_Value_not_allowed);
            }
		}
    }
}
