// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICrossReferenceService5 : PELTELOR.ElreVia.Core.ICrossReferenceService4
    {
        PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode CreateNode(string stName, PELTELOR.ElreVia.Core.IAccessInfo2 ai2, PELTELOR.ElreVia.Core.LanguageModel.IVariable variable, PELTELOR.ElreVia.Core.LanguageModel.ISignature signature, PELTELOR.ElreVia.Core.LanguageModel.IExprement expr, PELTELOR.ElreVia.Core.Objects.CrossRefSearchType searchType, PELTELOR.ElreVia.Core.LanguageModel.CrossRefOccurence sELFDESCR, PELTELOR.ElreVia.LanguageModelUtilities.CrossReferenceMatchType matchType);
    }
}
