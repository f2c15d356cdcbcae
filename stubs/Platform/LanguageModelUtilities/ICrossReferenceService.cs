// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface ICrossReferenceService
    {
        IEnumerable<IRelatedSignature> GetRelatedSignatures(ISignature accessor, SignatureRelationFlags flags);

        /// <summary>The accesses within the application to the symbol (or address) of that name.</summary>
        ISourcePosition CreateSourcePosition(int nProjectHandle, Guid objectGuid, long nPositionId, short? nPositionOffset, short nLength);

        IAccessInfo CreateAccessInfo(ISourcePosition position, AccessFlag access, Guid applicationGuid, Guid objectGuid);

        ICrossReferenceNode CreateNode(string stName, IAccessInfo2 access, IVariable variable, ISignature signature, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType);

        IEnumerable<ICrossReferenceNode> GetCrossReferenceNodesWithinApplication(string stName, string stFilter, Guid objectGuid, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType, Guid applicationGuid);
    }
}
