// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCImplementationObject : IReducedImplementationObject, IImplementationObject
    {
        ICFCItemList Items { get; }

        ICFCItem Find(long id);

        void Accept(AbstractCFCItemVisitor visitor);

        int GetExecutionOrder(ICFCItem item);

        object Clone();
    }
}
