// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>Cross references that the compiler does not know, added by a plug-in (by name or by a pattern of names).</summary>
    public interface IAdditionalCrossReferenceProvider
    {
        IEnumerable<ICrossReferenceNode> GetAdditionalCrossReferences(string stName, Guid guidObject, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType, Guid guidApplication = new Guid());

        IEnumerable<ICrossReferenceNode> GetAdditionalCrossReferences(Regex regex, Guid guidObject, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType, Guid guidApplication = new Guid());
    }
}
