// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IRegisterManager
    {
        System.Collections.ArrayList GetRegisterList(PELTELOR.ElreVia.Core.RegisterType general);

        void Reset();

        bool CheckState();

        void FreeRegister(PELTELOR.ElreVia.Core.IRegister reg);

        PELTELOR.ElreVia.Core.IRegister AllocateRegister(PELTELOR.ElreVia.Core.RegisterType general);

        PELTELOR.ElreVia.Core.IRegister AllocateRegisterPair(bool arg0);

        void AddRegister(PELTELOR.ElreVia.Core.IRegister r_WORK);

        PELTELOR.ElreVia.Core.IRegister CreateRegister(uint arg0, PELTELOR.ElreVia.Core.RegisterType general);
    }
}
