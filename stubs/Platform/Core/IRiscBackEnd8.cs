// Stand-in for the platform (declared from what its callers use).
using System.IO;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface IRiscBackEnd8 : IRiscBackEnd7
    {
        bool FPUSupport { get; }

        void CodeNops(int nSizeBytes);
    }
}
