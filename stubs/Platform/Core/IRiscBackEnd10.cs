// Stand-in for the platform (declared from what its callers use).
using System.IO;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface IRiscBackEnd10 : IRiscBackEnd9
    {
        bool NeedsAtomicAccessCall(TypeClass tc, bool bWrite);
    }
}
