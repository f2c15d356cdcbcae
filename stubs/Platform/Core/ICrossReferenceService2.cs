// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.Core
{
    public interface ICrossReferenceService2 : ICrossReferenceService
    {
        ICrossReferenceNode CreateNode(string name, IAccessInfo2 accessInfo, IVariable v, ISignature s, CrossRefSearchType exact, CrossRefOccurence typeCheck, CrossReferenceMatchType code);

        IAccessInfo2 CreateAccessInfo(ISourcePosition sourcePosition, AccessFlag access, Guid appGuid, Guid messageGuid);

        ISourcePosition CreateSourcePosition(object handle, Guid messageGuid, long position, object positionOffset = null, int length = 0);
    }
}
