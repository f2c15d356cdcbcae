// Stand-in for the platform (declared from what its callers use).
using System.IO;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.Core
{
    public interface ICodegenerator10 : ICodegenerator9
    {
        int FloatingGPRegister { get; }
    }
}
