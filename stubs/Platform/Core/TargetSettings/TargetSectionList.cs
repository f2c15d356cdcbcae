// Stand-in for the platform's target settings: the sections below a path of a device's target
// settings (the settings' paths are SECTION\...\NAME).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Core.TargetSettings
{
    public class TargetSectionList : ITargetSectionList
    {
        readonly IDictionary<string, string> _values;
        readonly string _stPrefix;

        public TargetSectionList(IDictionary<string, string> values, string stPrefix)
        {
            _values = values;
            _stPrefix = stPrefix;
        }

        /// <summary>The section of that name, or null when no setting lies in it.</summary>
        public ITargetSection this[string stName]
        {
            get
            {
                string stSection = _stPrefix + stName + "\\";
                return _values.Keys.Any(k => k.StartsWith(stSection, StringComparison.OrdinalIgnoreCase)) ? new TargetSection(_values, stSection, stName) : null;
            }
        }

        public ITargetSection this[int nIndex]
        {
            get { return Enumerable.ElementAt(this, nIndex); }
        }

        public int Count
        {
            get { return Enumerable.Count(this); }
        }

        public IEnumerator<ITargetSection> GetEnumerator()
        {
            return _values.Keys.Where(k => k.StartsWith(_stPrefix, StringComparison.OrdinalIgnoreCase) && k.IndexOf('\\', _stPrefix.Length) > 0)
                .Select(k => k.Substring(_stPrefix.Length, k.IndexOf('\\', _stPrefix.Length) - _stPrefix.Length))
                .Distinct(StringComparer.OrdinalIgnoreCase).Select(name => this[name]).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
