// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.Core
{
    public interface ICrossReferenceService5 : ICrossReferenceService4
    {
        ICrossReferenceNode CreateNode(string stName, IAccessInfo2 ai2, IVariable variable, ISignature signature, IExprement expr, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType);
    }
}
