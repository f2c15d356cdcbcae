// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IDefTypeVariable2 : PELTELOR.ElreVia.Utilities.IDefTypeVariable
    {
        PELTELOR.ElreVia.Utilities.EVarKind? Kind { get; }
    }
}
