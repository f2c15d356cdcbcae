/*
 * Stores customization values keyed by a pair of section and key strings. Add fills the store, and
 * the indexer, Contains and TryGetValue read it back. All of them build a fresh ValueId, so lookup
 * depends only on ValueId's equality and hash.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace CodeBase.Helper
{
    public class CustomizationValues
    {
        /// <summary>
        /// Values are stored as object, so callers cast them to the type they expect.
        /// </summary>
        private readonly Dictionary<ValueId, object> _values = new Dictionary<ValueId, object>();

        [SuppressMessage("Microsoft.Design", "CA1023:IndexersShouldNotBeMultidimensional", Justification = "The MasterTool code will be only C# compatible.")]
        public object this[string section, string key]
        {
            get
            {
                ValueId valueId = new ValueId(section, key);
                // A missing pair throws KeyNotFoundException. Use TryGetValue or Contains when the
                // pair may be absent.
                return _values[valueId];
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "The OEMCustomization value is System.Object.")]
        public void Add(string section, string key, object value)
        {
            ValueId valueId = new ValueId(section, key);
            // Dictionary.Add throws on a duplicate section and key pair instead of overwriting the
            // existing value.
            _values.Add(valueId, value);
        }

        public bool Contains(string section, string key)
        {
            ValueId valueId = new ValueId(section, key);
            return _values.Keys.Contains(valueId);
        }

        [SuppressMessage("Microsoft.Design", "CA1007:UseGenericsWhereAppropriate", Justification = "Generics are not appropriate since type is discovered dynamically.")]
        public bool TryGetValue(string section, string key, out object value)
        {
            ValueId valueId = new ValueId(section, key);

            if (_values.TryGetValue(valueId, out value))
                return true;

            return false;
        }

        private class ValueId : IEquatable<ValueId>
        {
            public ValueId(string section, string key)
            {
                Section = section;
                Key = key;
            }

            public string Section { get; private set; }

            public string Key { get; private set; }

            /// <summary>
            /// The dictionary's default comparer calls this IEquatable overload. Section and key
            /// are compared ordinally, so case matters and "Main" differs from "main".
            /// </summary>
            public bool Equals(ValueId other)
            {
                StringComparer comparer = StringComparer.Ordinal;
                
                bool sameSection = comparer.Equals(Section, other.Section);
                bool sameKey = comparer.Equals(Key, other.Key);
                
                return sameSection && sameKey;
            }

            /// <summary>
            /// The two string hashes are XOR-combined, and a null part counts as 0. Section "A"
            /// with key "A" hashes to 0, and swapping section and key gives the same hash, but
            /// Equals still tells those pairs apart.
            /// </summary>
            public override int GetHashCode()
            {
                int section = (Section != null) ? (Section.GetHashCode()) : 0;
                int key = (Key != null) ? (Key.GetHashCode()) : 0;
                return section ^ key;
            }
        }
    }
}
