// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCElement3 : PELTELOR.ElreVia.CFCObject.ICFCElement2
    {
        PELTELOR.ElreVia.CFCObject.KindOfCall KindOfCall { get; }

        System.Collections.Generic.IEnumerable<object> Items { get; }

        System.Collections.Generic.IList<object> Texts { get; }

        System.Collections.Generic.IList<object> Outputs { get; }

        System.Collections.Generic.IList<object> Inputs { get; }
    }
}
