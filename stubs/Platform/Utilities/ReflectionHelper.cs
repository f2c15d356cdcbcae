// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    public class ReflectionHelper
    {
        public static bool CheckImplementsInterface(object action, string fullName)
        {
            throw new NotImplementedException();
        }
    }
}
