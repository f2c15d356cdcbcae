// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IEnumType2 : IEnumType
    {
        int SignatureId { get; }

        IType BaseType { get; }
    }
}
