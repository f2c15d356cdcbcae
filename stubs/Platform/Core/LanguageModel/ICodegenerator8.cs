// Stand-in for the platform (declared from what its callers use).
using System.IO;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICodegenerator8 : ICodegenerator7
    {
        bool SupportSetNextStatement { get; }

        bool NeedsAtomicAccessCall(TypeClass tc, bool bWrite);
    }
}
