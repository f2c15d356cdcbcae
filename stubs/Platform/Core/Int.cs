// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class Int
    {
        public static Int ParseLiteral(string st)
        {
            throw new NotImplementedException();
        }
    }
}
