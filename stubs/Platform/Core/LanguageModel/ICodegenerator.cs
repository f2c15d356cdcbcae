// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICodegenerator
    {
        bool MotorolaByteOrder { get; }

        void Setup(PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings ts);
        int StackDisplacement { get; }
    }
}
