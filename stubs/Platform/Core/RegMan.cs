// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class RegMan
    {
        public static System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.IRegister> GetRegisterList(object general)
        {
            throw new System.NotImplementedException();
        }

        public static PELTELOR.ElreVia.Core.IRegister AllocateRegisterPair(object fGPR, bool arg1)
        {
            throw new System.NotImplementedException();
        }

        public static PELTELOR.ElreVia.Core.IRegister AllocateRegister(object fGPR)
        {
            throw new System.NotImplementedException();
        }

        public static PELTELOR.ElreVia.Core.IRegister AllocateRegisterPair(bool arg0)
        {
            throw new System.NotImplementedException();
        }
    }
}
