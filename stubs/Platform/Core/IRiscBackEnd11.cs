// Stand-in for the platform (declared from what its callers use).
using System.IO;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface IRiscBackEnd11 : IRiscBackEnd10
    {
        int FloatingGPRegister { get; }

        bool SupportSetNextStatement { get; }
    }
}
