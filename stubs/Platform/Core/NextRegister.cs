// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class NextRegister
    {
        public static int Usage { get; set; }

        public static IPartnerReg PartnerReg { get; set; }

        public static void Use()
        {
            throw new NotImplementedException();
        }
    }
}
