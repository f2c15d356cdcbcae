// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface ICrossReferenceService
    {
        System.Collections.Generic.IEnumerable<object> GetRelatedSignatures(PELTELOR.ElreVia.Core.LanguageModel.ISignature accessor, PELTELOR.ElreVia.Core.Components.SignatureRelationFlags fLAGS);
    }
}
