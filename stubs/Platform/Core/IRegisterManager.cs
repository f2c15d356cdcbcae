// Stand-in for the platform (declared from what its callers use).
using System.Collections;

namespace PELTELOR.ElreVia.Core
{
    public interface IRegisterManager
    {
        ArrayList GetRegisterList(RegisterType general);

        void Reset();

        bool CheckState();

        void FreeRegister(IRegister reg);

        IRegister AllocateRegister(RegisterType general);

        IRegister AllocateRegisterPair(bool arg0);

        void AddRegister(IRegister r_WORK);

        IRegister CreateRegister(uint arg0, RegisterType general);
    }
}
