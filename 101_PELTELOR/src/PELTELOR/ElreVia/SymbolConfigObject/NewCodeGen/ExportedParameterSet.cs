/*
 * Holds the ordered parameters of a callable and defines value equality over them. Two sets
 * compare equal position by position on name, exported type signature and client offset. The hash
 * covers only the count and the names, so any two sets that Equals accepts always hash alike.
 * Callables with equal parameter lists can therefore collapse onto one key in a hashed collection.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    /// <summary>
    /// The parameters of a callable, in order. Two sets are equal when their parameters match one
    /// by one in name, type and offset, so callables with equal parameters share one structure.
    /// </summary>
    internal sealed class ExportedParameterSet : IEnumerable<AbstractExportedTypeMember>
    {
        private readonly IList<AbstractExportedTypeMember> _parameters;

        /// <summary>
        /// Keeps the given list itself, not a copy, so later changes to that list show through
        /// Count, LastParameter and equality.
        /// </summary>
        internal ExportedParameterSet(IList<AbstractExportedTypeMember> parameters)
        {
            _parameters = parameters;
        }

        internal int Count
        {
            get { return _parameters.Count; }
        }

        internal AbstractExportedTypeMember LastParameter
        {
            // An empty set gives null rather than throwing. Callers must handle a callable with no
            // parameters.
            get { return _parameters.Count == 0 ? null : _parameters[_parameters.Count - 1]; }
        }

        public override bool Equals(object obj)
        {
            var other = obj as ExportedParameterSet;
            // A differing count settles inequality before any per-parameter comparison.
            if (other == null || other.Count != Count)
            {
                return false;
            }
            for (int i = 0; i < Count; i++)
            {
                var a = _parameters[i];
                var b = other._parameters[i];
                if (a.Name != b.Name || a.ExportedTypesSignature != b.ExportedTypesSignature || a.ClientOffset != b.ClientOffset)
                {
                    return false;
                }
            }
            return true;
        }

        public override int GetHashCode()
        {
            // Seeds with the count and folds in each name with factor 31. For names "a" then "b"
            // the result is (2*31 + hash("a"))*31 + hash("b"). Types and offsets are left out,
            // which is allowed because Equals is stricter.
            return _parameters.Aggregate(Count, (hash, p) => hash * 31 + p.Name.GetHashCode());
        }

        public IEnumerator<AbstractExportedTypeMember> GetEnumerator()
        {
            return _parameters.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
