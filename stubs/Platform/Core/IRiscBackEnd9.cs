// Stand-in for the platform (declared from what its callers use).
using System.IO;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface IRiscBackEnd9 : IRiscBackEnd8
    {
        object PrepareCall(bool bExternal);

        void FinishCall(bool bExternal, object oFinishPrepareCall);
    }
}
