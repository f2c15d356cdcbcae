// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IBasicTypeNode : PELTELOR.ElreVia.VisualElem.ITypeNode
    {
        object Value { get; set; }

        long CRCIdNumber { get; }

        PELTELOR.ElreVia.VisualElem.ITypeNode FlatCopy { get; }

        PELTELOR.ElreVia.Core.ITypeNodeAttributes Attributes { get; }

        PELTELOR.ElreVia.VisualElem.ITypeNode Parent { get; }

        string[] EnumValues { get; }

        bool AcceptsExpression { get; }

        PELTELOR.ElreVia.Core.Objects.ITypeNodeType Type { get; set; }

        string Name { get; }

        string CompletePath { get; }

        void CreateValueContent();
    }
}
