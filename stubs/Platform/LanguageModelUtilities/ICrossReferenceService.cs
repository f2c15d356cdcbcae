// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface ICrossReferenceService
    {
        IEnumerable<IRelatedSignature> GetRelatedSignatures(ISignature accessor, SignatureRelationFlags fLAGS);

        /// <summary>The accesses within the application to the symbol (or address) of that name.</summary>
        IEnumerable<ICrossReferenceNode> GetCrossReferenceNodesWithinApplication(string stName, string stFilter, Guid objectGuid, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType, Guid applicationGuid);
    }
}
