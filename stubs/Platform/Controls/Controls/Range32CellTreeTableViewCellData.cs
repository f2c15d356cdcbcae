// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class Range32CellTreeTableViewCellData
    {
        public Range32CellTreeTableViewCellData(string sValue, long min, long max, bool signed, Func<string, bool, long> converter)
        {
        }

        public Range32CellTreeTableViewCellData(string stDatatype, bool arg1)
        {
        }
        public string Value { get; set; }

        public Func<string, bool, long> Converter { get; set; }

        public bool Signed { get; set; }

        public long Max { get; set; }

        public long Min { get; set; }

        public string Trim(string s)
        {
            throw new NotImplementedException();
        }

        public bool Validate(string s)
        {
            throw new NotImplementedException();
        }
        public class Range32ValueConverter
        {
            public Range32ValueConverter(Func<string, bool, long> rangeConverter)
            {
            }
        }
    }
}
