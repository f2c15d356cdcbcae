// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TextList
{
    public interface IGlobalTextListSearcher
    {
        IMetaObjectStub SearchForTextList(string stGroupName, out bool bWasComposite, out string stGroupIndex);

        void Initialize(int iProjectHandle, Guid objectGuid, bool bApplicationGuid);
    }
}
