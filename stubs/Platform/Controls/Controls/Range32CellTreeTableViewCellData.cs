// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System;
using System.Globalization;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>
    /// A cell value that is a whole number in a range, kept as the entered text; the converter
    /// reads the text (decimal or 16#/0x hexadecimal by default).
    /// </summary>
    public class Range32CellTreeTableViewCellData : GenericCellTreeTableViewCellData
    {
        public delegate long Range32ValueConverter(string stValue, bool bSigned);

        public Range32CellTreeTableViewCellData(string stValue, long lMin, long lMax, bool bSigned, Range32ValueConverter converter)
        {
            Value = stValue;
            Min = lMin;
            Max = lMax;
            Signed = bSigned;
            Converter = converter ?? DefaultConverter;
        }

        public Range32CellTreeTableViewCellData(string stValue, bool bSigned)
            : this(stValue, bSigned ? int.MinValue : 0, bSigned ? int.MaxValue : uint.MaxValue, bSigned, null)
        {
        }

        public override GenericCellDataType Type
        {
            get { return GenericCellDataType.Range32; }
        }

        public string Value { get; set; }

        public long Min { get; }

        public long Max { get; }

        public bool Signed { get; }

        public Range32ValueConverter Converter { get; }

        private static long DefaultConverter(string stValue, bool bSigned)
        {
            string s = stValue.Trim();
            if (s.StartsWith("16#", StringComparison.Ordinal))
                return long.Parse(s.Substring(3).Replace("_", string.Empty), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return long.Parse(s.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return long.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        /// <summary>The text without surrounding blanks.</summary>
        public string Trim(string s)
        {
            return s != null ? s.Trim() : string.Empty;
        }

        /// <summary>True if the text reads as a number within Min and Max.</summary>
        public bool Validate(string s)
        {
            try
            {
                long value = Converter(Trim(s), Signed);
                return value >= Min && value <= Max;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override string ToString()
        {
            return Value ?? string.Empty;
        }
    }
}
