// The types that the code generation of
// the elements maps to others, read from the comments of the element libraries' types tables
// (lines "TYPE = MAPPED_TYPE"); the later entry of a type wins.
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class CodegenerationTypesMap : ICodegenerationTypesMap
    {
        /// <summary>
        /// Keys ignore case, so "int" and "INT" are one entry and a later assignment to either
        /// replaces the value.
        /// </summary>
        private readonly Dictionary<string, string> _map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public CodegenerationTypesMap()
        {
        }

        /// <summary>
        /// Copies a Hashtable; each key and value is cast to string, so a non-string entry throws
        /// InvalidCastException.
        /// </summary>
        public CodegenerationTypesMap(Hashtable typesMap)
        {
            if (typesMap != null)
            {
                foreach (DictionaryEntry entry in typesMap)
                    _map[(string)entry.Key] = (string)entry.Value;
            }
        }

        public IEnumerable<KeyValuePair<string, string>> InternalMap
        {
            get { return _map; }
        }

        /// <summary>
        /// Entries of other overwrite equal keys here; a null map is ignored.
        /// </summary>
        public void MergeWith(CodegenerationTypesMap other)
        {
            if (other == null)
                return;
            foreach (KeyValuePair<string, string> kvp in other._map)
                _map[kvp.Key] = kvp.Value;
        }

        /// <summary>
        /// Only the value of each pair is parsed as comment text; the key is not used.
        /// </summary>
        public void LoadFromComments(List<KeyValuePair<string, string>> textListEntries)
        {
            foreach (KeyValuePair<string, string> entry in textListEntries)
            {
                foreach (KeyValuePair<string, string> pair in ParseAssignments(entry.Value))
                    _map[pair.Key] = pair.Value;
            }
        }

        /// <summary>
        /// Yields a plain Hashtable whose keys compare with case; no clashes arise, since the keys
        /// here are already unique regardless of case.
        /// </summary>
        internal Hashtable ToHashtable()
        {
            Hashtable ht = new Hashtable();
            foreach (KeyValuePair<string, string> kvp in _map)
                ht[kvp.Key] = kvp.Value;
            return ht;
        }

        /// <summary>The "NAME = VALUE" lines of a comment, trimmed; other lines are left out.</summary>
        internal static IEnumerable<KeyValuePair<string, string>> ParseAssignments(string stComment)
        {
            if (stComment == null)
                yield break;
            // Lines break at CR, LF and semicolons, so "INT = MY_INT; REAL=LREAL" gives the pairs
            // INT/MY_INT and REAL/LREAL.
            foreach (string stLine in stComment.Split(new[] { '\r', '\n', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int nEquals = stLine.IndexOf('=');
                // Skips lines with no '=' and lines that start with it; only the first '=' splits,
                // so "A=B=C" gives key A and value "B=C".
                if (nEquals <= 0)
                    continue;
                string stKey = stLine.Substring(0, nEquals).Trim();
                string stValue = stLine.Substring(nEquals + 1).Trim();
                // A pair with an empty side after trimming, such as "X = ", is dropped.
                if (stKey.Length > 0 && stValue.Length > 0)
                    yield return new KeyValuePair<string, string>(stKey, stValue);
            }
        }
    }
}
