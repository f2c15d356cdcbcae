// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class R_PRM0
    {
        public static int Usage { get; set; }

        public static PELTELOR.ElreVia.Core.IRegister PartnerReg { get; set; }

        public static object Num { get; set; }

        public static void Free()
        {
            throw new System.NotImplementedException();
        }

        public static void Use()
        {
            throw new System.NotImplementedException();
        }
    }
}
