// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCElement : PELTELOR.ElreVia.Core.ISFCSegmentElement
    {
        long Id { get; set; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.SFCObject.ISFCAttribute> Attributes { get; }

        string VariableName { get; }

        PELTELOR.ElreVia.SFCObject.ISFCAttribute Name { get; set; }

        PELTELOR.ElreVia.Utilities.IComment Comment { get; }

        string GetVariableType(string stNamespace);

        void Accept(PELTELOR.ElreVia.SFCObject.ISFCElementVisitor finder2);
    }
}
