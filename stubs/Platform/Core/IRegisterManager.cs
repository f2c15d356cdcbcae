// Stand-in for the platform (declared from what its callers use).
using System.Collections;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>The registers that a RISC back end hands out to the front end.</summary>
    public interface IRegisterManager
    {
        IRegister CreateRegister(uint nNum, RegisterType type);

        void AddRegister(IRegister reg);

        ArrayList GetRegisterList(RegisterType type);

        IRegister AllocateRegister(RegisterType type);

        IRegister AllocateRegisterPair(bool bAligned);

        IRegister AllocateRegisterPair(RegisterType type, bool bAligned);

        void FreeRegister(IRegister reg);

        void Reset();

        bool CheckState();
    }
}
