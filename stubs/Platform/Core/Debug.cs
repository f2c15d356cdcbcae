// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class Debug
    {
        public static void Assert(bool arg0)
        {
            throw new NotImplementedException();
        }
    }
}
