// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCElement : PELTELOR.ElreVia.CFCObject.ICFCItem
    {
        long Id { get; }

        System.Collections.Generic.IList<PELTELOR.ElreVia.CFCObject.ICFCPin> Inputs { get; }

        System.Collections.Generic.IList<PELTELOR.ElreVia.CFCObject.ICFCPin> Outputs { get; }

        System.Collections.Generic.IList<object> Parameters { get; }

        System.Collections.Generic.IList<PELTELOR.ElreVia.CFCObject.ICFCText> Texts { get; }

        PELTELOR.ElreVia.CFCObject.KindOfCall KindOfCall { get; }

        System.Drawing.Rectangle Bounds { get; set; }

        int MinOutputPinCount { get; }

        bool EnEno { get; }

        int MinInputPinCount { get; }

        int MaxInputPinCount { get; }

        bool HasEnEno { get; }

        int MaxOutputPinCount { get; }

        object GetExpression(int index);
    }
}
