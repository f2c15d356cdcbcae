// Stand-in for the platform's language model: the converters between IEC 61131-3 literals and
// values that the language model manager hands out. Reads integers (decimal or 2#, 8#, 16# with _
// separators, optionally typed as in UINT#5), reals, booleans, strings and durations; writes them
// back, integers in decimal or with a radix prefix as the display mode asks.
using System;
using System.Globalization;
using System.Text;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class IecLiteralConverter : IConverterFromIEC2, IConverterToIEC4
    {
        private readonly DisplayMode _mode;

        public IecLiteralConverter()
            : this(DisplayMode.Decimal)
        {
        }

        public IecLiteralConverter(DisplayMode mode)
        {
            _mode = mode;
        }

        private static string StripType(string stValue, out TypeClass type, out bool bTyped)
        {
            type = TypeClass.DInt;
            bTyped = false;
            string st = (stValue ?? string.Empty).Trim();
            int nHash = st.IndexOf('#');
            if (nHash > 0 && !char.IsDigit(st[0]) && st[0] != '-' && st[0] != '+')
            {
                TypeClass prefix;
                if (Enum.TryParse(st.Substring(0, nHash), true, out prefix))
                {
                    type = prefix;
                    bTyped = true;
                }
                st = st.Substring(nHash + 1);
            }
            return st;
        }

        public bool GetInteger(string stValue, out object literalObject, out TypeClass literalType)
        {
            literalObject = null;
            bool bTyped;
            string st = StripType(stValue, out literalType, out bTyped).Replace("_", string.Empty);
            bool bNegative = st.StartsWith("-");
            if (bNegative || st.StartsWith("+"))
                st = st.Substring(1);
            int nBase = 10;
            int nHash = st.IndexOf('#');
            if (nHash > 0)
            {
                if (!int.TryParse(st.Substring(0, nHash), out nBase) || (nBase != 2 && nBase != 8 && nBase != 10 && nBase != 16))
                    return false;
                st = st.Substring(nHash + 1);
            }
            ulong ulValue;
            try
            {
                ulValue = Convert.ToUInt64(st, nBase);
            }
            catch (Exception)
            {
                return false;
            }
            if (bNegative)
            {
                literalObject = -(long)ulValue;
                if (!bTyped)
                    literalType = (long)literalObject >= int.MinValue ? TypeClass.DInt : TypeClass.LInt;
            }
            else
            {
                literalObject = ulValue;
                if (!bTyped)
                    literalType = ulValue <= int.MaxValue ? TypeClass.DInt : ulValue <= long.MaxValue ? TypeClass.LInt : TypeClass.ULInt;
            }
            return true;
        }

        /// <summary>
        /// A duration (T#1h2m3s4ms or TIME#...) in milliseconds.
        /// </summary>
        public int GetDuration(object interval)
        {
            string st = Convert.ToString(interval, CultureInfo.InvariantCulture).Trim().ToLowerInvariant().Replace("_", string.Empty);
            int nHash = st.IndexOf('#');
            if (nHash >= 0)
                st = st.Substring(nHash + 1);
            double dMs = 0;
            int nPos = 0;
            while (nPos < st.Length)
            {
                int nStart = nPos;
                while (nPos < st.Length && (char.IsDigit(st[nPos]) || st[nPos] == '.'))
                    nPos++;
                double dNumber = double.Parse(st.Substring(nStart, nPos - nStart), CultureInfo.InvariantCulture);
                int nUnit = nPos;
                while (nPos < st.Length && char.IsLetter(st[nPos]))
                    nPos++;
                switch (st.Substring(nUnit, nPos - nUnit))
                {
                    case "d": dMs += dNumber * 86400000; break;
                    case "h": dMs += dNumber * 3600000; break;
                    case "m": dMs += dNumber * 60000; break;
                    case "s": dMs += dNumber * 1000; break;
                    case "ms": dMs += dNumber; break;
                    case "us": dMs += dNumber / 1000; break;
                    default: throw new FormatException("Not a duration: " + interval);
                }
            }
            return (int)dMs;
        }

        public void GetLiteralValue(string stValue, out object literalObject, out TypeClass literalType)
        {
            string st = (stValue ?? string.Empty).Trim();
            if (GetInteger(st, out literalObject, out literalType))
                return;
            if (string.Equals(st, "TRUE", StringComparison.OrdinalIgnoreCase) || string.Equals(st, "FALSE", StringComparison.OrdinalIgnoreCase))
            {
                literalObject = GetBoolean(st);
                literalType = TypeClass.Bool;
                return;
            }
            if (st.StartsWith("'") || st.StartsWith("\""))
            {
                literalObject = st.Length >= 2 ? st.Substring(1, st.Length - 2) : string.Empty;
                literalType = st.StartsWith("'") ? TypeClass.String : TypeClass.WString;
                return;
            }
            GetReal(st, out literalObject, out literalType);
        }

        public void GetLiteralValue(string stValue, ref object objLiteralValue, ref TypeClass resultType, object type)
        {
            GetLiteralValue(stValue, out objLiteralValue, out resultType);
        }

        public bool GetBoolean(string value)
        {
            string st = (value ?? string.Empty).Trim();
            if (st.StartsWith("BOOL#", StringComparison.OrdinalIgnoreCase))
                st = st.Substring(5);
            return string.Equals(st, "TRUE", StringComparison.OrdinalIgnoreCase) || st == "1";
        }

        public bool GetBoolean(object value)
        {
            return value is bool ? (bool)value : GetBoolean(Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        private static string Unquote(string st, char cQuote)
        {
            st = (st ?? string.Empty).Trim();
            if (st.Length >= 2 && st[0] == cQuote && st[st.Length - 1] == cQuote)
                return st.Substring(1, st.Length - 2).Replace("$" + cQuote, cQuote.ToString()).Replace("$$", "$");
            return st;
        }

        public string GetDoubleByteString(string value)
        {
            return Unquote(value, '"');
        }

        public object GetString(object value)
        {
            return Unquote(Convert.ToString(value, CultureInfo.InvariantCulture), '\'');
        }

        public string GetSingleByteString(string value)
        {
            return Unquote(value, '\'');
        }

        public void GetReal(string stValue, out object retValue, out TypeClass tcResult)
        {
            bool bTyped;
            string st = StripType(stValue, out tcResult, out bTyped).Replace("_", string.Empty);
            if (!bTyped)
                tcResult = TypeClass.LReal;
            retValue = double.Parse(st, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// An integer in decimal, or with the radix the display mode asks for (16# for the hex
        /// modes and RadixAsPrefix, 2# for the binary ones).
        /// </summary>
        public string GetInteger(object value, TypeClass type)
        {
            bool bNegative = value is sbyte || value is short || value is int || value is long ? Convert.ToInt64(value) < 0 : false;
            switch (_mode)
            {
                case DisplayMode.Hexadecimal:
                case DisplayMode.Hex:
                case DisplayMode.HexView:
                case DisplayMode.RadixAsPrefix:
                    if (!bNegative)
                        return "16#" + Convert.ToUInt64(value).ToString("X");
                    break;
                case DisplayMode.Binary:
                case DisplayMode.Bin:
                case DisplayMode.BinaryView:
                    if (!bNegative)
                        return "2#" + Convert.ToString((long)Convert.ToUInt64(value), 2);
                    break;
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public string GetInteger(int value, TypeClass type)
        {
            return GetInteger((object)value, type);
        }

        public string GetLiteralText(object value, TypeClass type)
        {
            if (value is bool)
                return GetBoolean((bool)value);
            if (value is float || value is double || value is decimal)
                return GetReal(Convert.ToDouble(value), type);
            if (value is string)
                return type == TypeClass.WString ? GetDoubleByteString((string)value, false) : GetSingleByteString((string)value, false);
            return GetInteger(value, type);
        }

        public string GetLiteralTextForEnum(object value, object type)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public string GetBoolean(bool bValue)
        {
            return bValue ? "TRUE" : "FALSE";
        }

        public string GetReal(double value, TypeClass type)
        {
            string st = value.ToString("R", CultureInfo.InvariantCulture);
            return st.Contains(".") || st.Contains("E") ? st : st + ".0";
        }

        public string GetReal(IConvertible numericValue, TypeClass complexType)
        {
            return GetReal(numericValue.ToDouble(CultureInfo.InvariantCulture), complexType);
        }

        public string GetDuration(long lDuration)
        {
            return "T#" + lDuration + "ms";
        }

        public string GetLDuration(long lDuration)
        {
            return "LTIME#" + lDuration + "ns";
        }

        string IConverterToIEC.GetSingleByteString(string value)
        {
            return "'" + (value ?? string.Empty).Replace("$", "$$").Replace("'", "$'") + "'";
        }

        public string GetSingleByteString(string value, bool bWithType)
        {
            return ((IConverterToIEC)this).GetSingleByteString(value);
        }

        public string GetDoubleByteString(string value, bool bWithType)
        {
            return "\"" + (value ?? string.Empty).Replace("$", "$$").Replace("\"", "$\"") + "\"";
        }

        public string GetDateAndTime(DateTime dtDateAndTime)
        {
            return "DT#" + dtDateAndTime.ToString("yyyy-MM-dd-HH:mm:ss", CultureInfo.InvariantCulture);
        }

        public string GetDate(DateTime dtDate)
        {
            return "D#" + dtDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        public string GetTimeOfDay(DateTime dtTimeOfDay)
        {
            return "TOD#" + dtTimeOfDay.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }
}
