// Stand-in for the platform (declared from what its callers use).
using System.IO;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface IRiscBackEnd7 : IRiscBackEnd6
    {
        int GetExternalInputSize(int iIndexInput, IVariable varInput);
    }
}
