// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface IRiscBackEndMisalignedAccess
    {
        void CodeStoreMisaligned(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegSrc, int nScale);

        void CodeLoadMisaligned(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegDest, int nScale);

        IRegister GetGlobalDataPointer(TypeClass tc, int nAddress, int iArea, out int nOffset, out bool bMisaligned);
    }
}
