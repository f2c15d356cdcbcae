// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface ICFCElement6 : ICFCElement5
    {
        bool Forced { get; set; }

        KindOfCall KindOfCall { get; }

        bool CanForceValue { get; }

        IInputs Inputs { get; }

        string Texts { get; }

        IList<object> Outputs { get; }

        long Id { get; }
    }
}
