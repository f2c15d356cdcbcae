// Stand-in for the platform (declared from what its callers use).
using System.IO;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface IRiscBackEnd2 : IRiscBackEnd
    {
        void CodeMemoryBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr, TypeClass tc);
    }
}
