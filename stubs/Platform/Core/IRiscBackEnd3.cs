// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IRiscBackEnd3 : PELTELOR.ElreVia.Core.IRiscBackEnd2
    {
        PELTELOR.ElreVia.Core.IRegister GetGlobalDataPointer(PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc, int nAddress, int iArea, out int nOffset);
    }
}
