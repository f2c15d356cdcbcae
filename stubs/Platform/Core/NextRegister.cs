// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class NextRegister
    {
        public static int Usage { get; set; }

        public static PELTELOR.ElreVia.Core.IPartnerReg PartnerReg { get; set; }

        public static void Use()
        {
            throw new System.NotImplementedException();
        }
    }
}
