// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IBasicTypeNode2 : IBasicTypeNode
    {
        BasicTypeNodeFlags Flags { get; }

        bool HasFlag(BasicTypeNodeFlags varInput);
    }
}
