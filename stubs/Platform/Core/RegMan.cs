// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
    public class RegMan
    {
        public static IEnumerable<IRegister> GetRegisterList(object general)
        {
            throw new NotImplementedException();
        }

        public static IRegister AllocateRegisterPair(object type, bool arg1)
        {
            throw new NotImplementedException();
        }

        public static IRegister AllocateRegister(object type)
        {
            throw new NotImplementedException();
        }

        public static IRegister AllocateRegisterPair(bool arg0)
        {
            throw new NotImplementedException();
        }
    }
}
