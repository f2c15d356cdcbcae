// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IBasicTypeNode2 : PELTELOR.ElreVia.VisualElem.IBasicTypeNode
    {
        PELTELOR.ElreVia.VisualElem.BasicTypeNodeFlags Flags { get; }

        bool HasFlag(PELTELOR.ElreVia.VisualElem.BasicTypeNodeFlags varInput);
    }
}
