// Stand-in for the platform's utilities: compares strings without regard to case (IEC names).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    public class CaseInsensitiveEqualityComparer : IEqualityComparer<string>
    {
        public static readonly CaseInsensitiveEqualityComparer Singleton = new CaseInsensitiveEqualityComparer();

        public bool Equals(string x, string y)
        {
            return string.Equals(x, y, StringComparison.OrdinalIgnoreCase);
        }

        public int GetHashCode(string obj)
        {
            return obj == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(obj);
        }
    }
}
