// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IReferenceType : PELTELOR.ElreVia.Core.LanguageModel.IType
    {
        PELTELOR.ElreVia.Core.LanguageModel.IType Base { get; }
    }
}
