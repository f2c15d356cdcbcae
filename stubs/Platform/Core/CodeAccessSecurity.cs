// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class CodeAccessSecurity
    {
        public static void AssertCallerHasKeyFlag(string arg0)
        {
            throw new NotImplementedException();
        }
    }
}
