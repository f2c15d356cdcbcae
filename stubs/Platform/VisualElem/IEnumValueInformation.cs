// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IEnumValueInformation
    {
        string LibraryId { get; }

        IEnumValue[] EnumValues { get; }
    }
}
