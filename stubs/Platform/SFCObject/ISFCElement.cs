// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCElement : ISFCSegmentElement
    {
        IEnumerable<ISFCAttribute> Attributes { get; }

        string VariableName { get; }

        ISFCAttribute Name { get; }

        ISFCAttribute Comment { get; }

        string GetVariableType(string stNamespace);
    }
}
