// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IRiscBackEndMisalignedAccess
    {
        void CodeStoreMisaligned(PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc, PELTELOR.ElreVia.Core.IRegister RegBase, PELTELOR.ElreVia.Core.IRegister RegIndex, int nOffset, PELTELOR.ElreVia.Core.IRegister RegSrc, int nScale);

        void CodeLoadMisaligned(PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc, PELTELOR.ElreVia.Core.IRegister RegBase, PELTELOR.ElreVia.Core.IRegister RegIndex, int nOffset, PELTELOR.ElreVia.Core.IRegister RegDest, int nScale);

        PELTELOR.ElreVia.Core.IRegister GetGlobalDataPointer(PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc, int nAddress, int iArea, out int nOffset, out bool bMisaligned);
    }
}
