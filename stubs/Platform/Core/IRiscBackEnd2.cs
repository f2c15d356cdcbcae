// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IRiscBackEnd2 : PELTELOR.ElreVia.Core.LanguageModel.IRiscBackEnd
    {
        void CodeMemoryBitAccess(PELTELOR.ElreVia.Core.IRegister RegSrc, PELTELOR.ElreVia.Core.IRegister RegDest, object access, int nBitNr, PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc);
    }
}
