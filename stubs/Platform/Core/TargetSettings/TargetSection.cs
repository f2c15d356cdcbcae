// Stand-in for the platform's target settings: one section of a device's target settings, its
// settings and its sub-sections.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Core.TargetSettings
{
    public class TargetSection : ITargetSection, ITargetSettingList
    {
        readonly IDictionary<string, string> _values;
        readonly string _stPath;

        public TargetSection(IDictionary<string, string> values, string stPath, string stName)
        {
            _values = values;
            _stPath = stPath;
            Name = stName;
        }

        public string Name { get; private set; }

        public ITargetSettingList Settings
        {
            get { return this; }
        }

        public ITargetSectionList SubSections
        {
            get { return new TargetSectionList(_values, _stPath); }
        }

        public ITargetSetting this[string stName]
        {
            get
            {
                string value;
                return _values.TryGetValue(_stPath + stName, out value) ? new TargetSetting(value, stName) : null;
            }
        }

        public ITargetSetting this[int nIndex]
        {
            get { return Enumerable.ElementAt(this, nIndex); }
        }

        public int Count
        {
            get { return Enumerable.Count(this); }
        }

        public IEnumerator<ITargetSetting> GetEnumerator()
        {
            return _values.Where(e => e.Key.StartsWith(_stPath, StringComparison.OrdinalIgnoreCase) && e.Key.IndexOf('\\', _stPath.Length) < 0)
                .Select(e => (ITargetSetting)new TargetSetting(e.Value, e.Key.Substring(_stPath.Length))).ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
