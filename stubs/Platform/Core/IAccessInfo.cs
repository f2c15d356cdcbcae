// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IAccessInfo
    {
        PELTELOR.ElreVia.Core.LanguageModel.AccessFlag Access { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ISourcePosition Position { get; }
    }
}
