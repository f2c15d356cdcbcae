// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IRiscBackEnd10 : PELTELOR.ElreVia.Core.IRiscBackEnd9
    {
        bool NeedsAtomicAccessCall(PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc, bool bWrite);
    }
}
