// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCConnection : ICFCItem, ICloneable
    {

        ICFCPin SourcePin { get; set; }

        ICFCPin DestinationPin { get; set; }

        long SourcePinId { get; }

        long DestinationPinId { get; }


        string GetExpression(int index);
    }
}
