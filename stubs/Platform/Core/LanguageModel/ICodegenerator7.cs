// Stand-in for the platform (declared from what its callers use).
using System.IO;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICodegenerator7 : ICodegenerator6
    {
        string[] FunctionsToLinkAlways { get; }

        int RegisterSize { get; }

        bool FPUSupport { get; }
    }
}
