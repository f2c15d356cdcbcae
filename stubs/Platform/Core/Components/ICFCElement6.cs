// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface ICFCElement6 : ICFCElement5
    {
        bool Forced { get; set; }

        bool CanForceValue { get; }
    }
}
