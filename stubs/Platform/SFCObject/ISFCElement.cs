// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCElement : ISFCSegmentElement
    {

        IEnumerable<ISFCAttribute> Attributes { get; }

        string VariableName { get; }

        ISFCAttribute Name { get; set; }

        PELTELOR.ElreVia.Utilities.IComment Comment { get; }

        string GetVariableType(string stNamespace);
    }
}
