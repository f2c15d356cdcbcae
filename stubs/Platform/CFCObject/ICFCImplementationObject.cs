// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCImplementationObject : IReducedImplementationObject
    {
        IList<ICFCItem> Items { get; }

        object OwnerObject { get; set; }

        ICFCItem Find(long id);

        void Accept(object visitor);

        int GetExecutionOrder(ICFCItem item);

        object Clone();
    }
}
