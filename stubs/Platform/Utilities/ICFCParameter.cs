// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface ICFCParameter
    {
        long Id { get; }

        object Value { get; }

        object Identifier { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IType Type { get; }
    }
}
