// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class R_PRM0
    {
        public static int Usage { get; set; }

        public static IRegister PartnerReg { get; set; }

        public static object Num { get; set; }

        public static void Free()
        {
            throw new NotImplementedException();
        }

        public static void Use()
        {
            throw new NotImplementedException();
        }
    }
}
