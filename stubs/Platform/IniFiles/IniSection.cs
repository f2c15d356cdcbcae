// Stand-in for the platform's INI files: one section and its entries.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.IniFiles
{
    public class IniSection
    {
        readonly List<IniSectionEntry> _entries = new List<IniSectionEntry>();

        public IniSection()
        {
        }

        public string Name { get; private set; }

        /// <summary>The entry of that key, or null.</summary>
        public IniSectionEntry GetSectionEntry(object name)
        {
            return _entries.Find(e => string.Equals(e.GetKey(), Convert.ToString(name), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The entry at a position counted from 1, or null.</summary>
        public IniSectionEntry GetSectionEntry(int nIndex)
        {
            return nIndex >= 1 && nIndex <= _entries.Count ? _entries[nIndex - 1] : null;
        }

        public int GetCount()
        {
            return _entries.Count;
        }

        public void AddSectionEntry(string stKey, string stEntryValue)
        {
            // Keys are kept trimmed and in lower case, as the readers of EDS files compare them;
            // values trimmed.
            _entries.Add(new IniSectionEntry(stKey.Trim().ToLowerInvariant(), (stEntryValue ?? string.Empty).Trim()));
        }

        public void SetSectionName(string stName)
        {
            Name = stName;
        }
    }
}
