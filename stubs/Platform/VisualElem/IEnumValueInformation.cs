// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IEnumValueInformation
    {
        string LibraryId { get; }

        PELTELOR.ElreVia.Core.Components.IEnumValue[] EnumValues { get; }
    }
}
