// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Utilities
{
    public interface ICFCParameter
    {
        long Id { get; }

        object Value { get; }

        object Identifier { get; }

        IType Type { get; }
    }
}
