// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class AbstractMethodObject
    {
        public static bool CheckIdentifier(string name)
        {
            throw new NotImplementedException();
        }
    }
}
