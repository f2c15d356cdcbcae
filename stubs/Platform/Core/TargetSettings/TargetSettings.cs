// Stand-in for the platform's target settings of one device: the values that its device
// description sets, by path. Without device descriptions they are set by whoever sets up the
// device (a test); a path that holds no value answers the caller's default.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace PELTELOR.ElreVia.Core.TargetSettings
{
    public class TargetSettings : ITargetSettings2
    {
        readonly Dictionary<string, string> _values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public void SetValue(string path, object value)
        {
            _values[path] = Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public bool HasSetting(object path)
        {
            return _values.ContainsKey(Convert.ToString(path));
        }

        /// <summary>The sections of the paths (SECTION\...\NAME) that hold values.</summary>
        public ITargetSectionList Sections
        {
            get { return new TargetSectionList(_values, string.Empty); }
        }

        public string GetStringValue(string key, string stDefault)
        {
            string value;
            return _values.TryGetValue(key, out value) ? value : stDefault;
        }

        public int GetIntValue(string key, int nDefault)
        {
            string value;
            int n;
            return _values.TryGetValue(key, out value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? n : nDefault;
        }

        public bool GetBoolValue(string key, bool bDefault)
        {
            string value;
            if (!_values.TryGetValue(key, out value))
                return bDefault;
            int n;
            if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out n))
                return n != 0;
            bool b;
            return bool.TryParse(value, out b) ? b : bDefault;
        }
    }
}
