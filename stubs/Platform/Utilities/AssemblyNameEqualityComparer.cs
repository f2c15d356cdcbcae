// Stand-in for the platform's Utilities assembly: assembly names compared by their full names.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace PELTELOR.ElreVia.Utilities
{
    public class AssemblyNameEqualityComparer : IEqualityComparer<AssemblyName>
    {
        public bool Equals(AssemblyName x, AssemblyName y)
        {
            if (x == null || y == null)
                return x == y;
            return string.Equals(x.FullName, y.FullName, StringComparison.OrdinalIgnoreCase);
        }

        public int GetHashCode(AssemblyName obj)
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(obj.FullName);
        }
    }
}
