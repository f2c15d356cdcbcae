// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IBasicTypeNode3 : PELTELOR.ElreVia.VisualElem.IBasicTypeNode2
    {
        PELTELOR.ElreVia.VisualElem.IEnumValueInformation EnumInfo { get; }

        object Value { get; }
    }
}
