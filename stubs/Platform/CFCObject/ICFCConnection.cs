// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCConnection : ICFCItem, ICloneable
    {
        long Id { get; }

        ICFCPin SourcePin { get; set; }

        ICFCPin DestinationPin { get; set; }

        long SourcePinId { get; }

        long DestinationPinId { get; }

        void Accept(AbstractCFCItemVisitor assignVisitor);

        string GetExpression(int arg0);
    }
}
