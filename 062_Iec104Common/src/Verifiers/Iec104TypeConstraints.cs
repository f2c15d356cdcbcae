/*
 * Maps PLC variable type names to the IEC 104 object kinds each name may be bound with. It answers
 * whether a given name–kind pair is allowed, matching names without regard to case.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace Iec104.Common.Verifiers
{
    public class Iec104TypeConstraints
    {
        private Dictionary<string, List<int>> _constraints;

        public Iec104TypeConstraints()
        {
            _constraints = new Dictionary<string, List<int>>();
        }

        public bool Valid(string value, int iec104Type)
        {
            // Scans every key with a case-insensitive comparison, because the dictionary itself
            // compares keys case-sensitively. When nothing matches, the key is null and the pair
            // is rejected.
            var varType = _constraints.FirstOrDefault(item => item.Key.Equals(value, StringComparison.OrdinalIgnoreCase)).Key;

            return !string.IsNullOrEmpty(varType) && _constraints[varType].IndexOf(iec104Type) >= 0;
        }

        public void AddConstraint(string value, params int[] iec104Types)
        {
            // Sorts the caller's array in place before copying it into the list.
            Array.Sort(iec104Types);
            _constraints.Add(value, new List<int>(iec104Types));
        }
    }
}
