// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IEnumType2 : PELTELOR.ElreVia.Core.LanguageModel.IEnumType
    {
        int SignatureId { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IType BaseType { get; }
    }
}
