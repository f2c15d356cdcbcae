// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICodegenerator
    {
        bool MotorolaByteOrder { get; }

        void Setup(ITargetSettings ts);
        int StackDisplacement { get; }
    }
}
