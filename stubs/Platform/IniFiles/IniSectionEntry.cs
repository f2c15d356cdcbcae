// Stand-in for the platform's INI files: one key=value entry of a section.
using System;
using System.Globalization;

namespace PELTELOR.ElreVia.IniFiles
{
    public class IniSectionEntry
    {
        readonly string _stKey;
        readonly string _stValue;

        public IniSectionEntry(string stKey, string stValue)
        {
            _stKey = stKey;
            _stValue = stValue;
        }

        public string GetValue()
        {
            return _stValue;
        }

        public string GetKey()
        {
            return _stKey;
        }

        /// <summary>The value as a number (decimal, or hexadecimal after 0x).</summary>
        public int GetValueInt()
        {
            return _stValue.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                ? Convert.ToInt32(_stValue.Substring(2), 16)
                : int.Parse(_stValue, CultureInfo.InvariantCulture);
        }
    }
}
