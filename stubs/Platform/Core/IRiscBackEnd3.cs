// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface IRiscBackEnd3 : IRiscBackEnd2
    {
        IRegister GetGlobalDataPointer(TypeClass tc, int nAddress, int iArea, out int nOffset);
    }
}
