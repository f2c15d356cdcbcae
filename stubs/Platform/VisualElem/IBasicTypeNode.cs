// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IBasicTypeNode : ITypeNode
    {
        object Value { get; set; }

        long CRCIdNumber { get; }

        ITypeNode FlatCopy { get; }

        ITypeNodeAttributes Attributes { get; }

        ITypeNode Parent { get; }

        string[] EnumValues { get; }

        bool AcceptsExpression { get; }

        ITypeNodeType Type { get; set; }

        string Name { get; }

        string CompletePath { get; }

        void CreateValueContent();
    }
}
