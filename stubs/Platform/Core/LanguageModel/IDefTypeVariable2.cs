// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IDefTypeVariable2 : IDefTypeVariable
    {
        EVarKind? Kind { get; }
    }
}
