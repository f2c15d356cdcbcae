// Stand-in for the platform's cross reference service: the cross references come from the
// compiler, which the language model stand-in does not have, so it finds none.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    [SystemInterface("PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceService")]
    public class CrossReferenceService : ICrossReferenceService
    {
        public IEnumerable<IRelatedSignature> GetRelatedSignatures(ISignature accessor, SignatureRelationFlags flags)
        {
            return new IRelatedSignature[0];
        }

        public ISourcePosition CreateSourcePosition(int nProjectHandle, Guid objectGuid, long nPositionId, short? nPositionOffset, short nLength)
        {
            return new SourcePosition(nProjectHandle, objectGuid, nPositionId, nPositionOffset ?? 0, nLength);
        }

        public IAccessInfo CreateAccessInfo(ISourcePosition position, AccessFlag access, Guid applicationGuid, Guid objectGuid)
        {
            return new AccessInfo(position, access, applicationGuid, objectGuid);
        }

        public ICrossReferenceNode CreateNode(string stName, IAccessInfo2 access, IVariable variable, ISignature signature, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType)
        {
            return new CrossReferenceNode(stName, access, variable, signature, occurence, matchType);
        }

        public IEnumerable<ICrossReferenceNode> GetCrossReferenceNodesWithinApplication(string stName, string stFilter, Guid objectGuid, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType, Guid applicationGuid)
        {
            return new ICrossReferenceNode[0];
        }
    }
}
