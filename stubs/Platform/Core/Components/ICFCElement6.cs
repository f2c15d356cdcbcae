// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface ICFCElement6 : PELTELOR.ElreVia.Core.Components.ICFCElement5
    {
        bool Forced { get; set; }

        PELTELOR.ElreVia.CFCObject.KindOfCall KindOfCall { get; }

        bool CanForceValue { get; }

        PELTELOR.ElreVia.Core.Components.IInputs Inputs { get; }

        string Texts { get; }

        System.Collections.Generic.IList<object> Outputs { get; }

        long Id { get; }
    }
}
