// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface ICFCElement4 : PELTELOR.ElreVia.CFCObject.ICFCElement3
    {
        System.Collections.Generic.IList<PELTELOR.ElreVia.Utilities.ICFCParameter> PreparedParameters { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Utilities.ICFCParameter> Parameters { get; }

        object Texts { get; }

        System.Collections.Generic.IList<object> Outputs { get; }

        System.Collections.Generic.IList<object> Inputs { get; }

        long Id { get; }
    }
}
