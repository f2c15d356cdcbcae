using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    /// <summary>
    /// Gives each distinct string one constant name ("__STR_1", "__STR_2", ...), unique among the
    /// names already used in the generated code.
    /// </summary>
    internal sealed class UniqueStringIdGenerator
    {
        private readonly LHashSet<string> _usedNames;
        private readonly Dictionary<string, string> _ids = new Dictionary<string, string>(StringComparer.Ordinal);

        internal UniqueStringIdGenerator(LHashSet<string> usedNames)
        {
            _usedNames = usedNames;
        }

        internal bool IsEmpty
        {
            get { return _ids.Count == 0; }
        }

        internal string GetOrGenerateUniqueIdFor(string value)
        {
            string id;
            if (!_ids.TryGetValue(value, out id))
            {
                int n = _ids.Count + 1;
                do
                {
                    id = "__STR_" + n.ToString(CultureInfo.InvariantCulture);
                    n++;
                } while (!_usedNames.Add(id));
                _ids.Add(value, id);
            }
            return id;
        }

        /// <summary>The strings (keys) with their names (values), ordered by string.</summary>
        internal IEnumerable<KeyValuePair<string, string>> GetSorted()
        {
            return _ids.OrderBy(pair => pair.Key, StringComparer.Ordinal);
        }
    }
}
