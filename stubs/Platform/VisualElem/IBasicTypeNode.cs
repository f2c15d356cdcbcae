// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IBasicTypeNode : ITypeNode
    {
        object Value { get; set; }

        string[] EnumValues { get; }

        bool AcceptsExpression { get; }

        void CreateValueContent();
    }
}
