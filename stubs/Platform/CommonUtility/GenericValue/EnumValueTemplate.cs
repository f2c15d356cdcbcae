// Stand-in for the CommonUtility plug-in's generic values: an enumeration template, a base type and
// an ordered list of identifiers with their values.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
    public class EnumValueTemplate : IEnumValueTemplate
    {
        readonly List<KeyValuePair<string, long>> _entries = new List<KeyValuePair<string, long>>();

        public Guid TemplateGuid { get; set; }

        public StringDictionary LocalizationTable { get; set; }

        public bool CaseSensitive { get; set; }

        public string BaseType { get; set; }

        public int Count
        {
            get { return _entries.Count; }
        }

        public string GetDisplayIdentifierAt(int i)
        {
            return _entries[i].Key;
        }

        /// <summary>The identifier of the entry with this value; null when none has it.</summary>
        public string GetIdentifier(long lValue)
        {
            foreach (KeyValuePair<string, long> entry in _entries)
            {
                if (entry.Value == lValue)
                    return entry.Key;
            }
            return null;
        }

        public void Add(string stIdentifier, long lValue, object description)
        {
            _entries.Add(new KeyValuePair<string, long>(stIdentifier, lValue));
        }
    }
}
