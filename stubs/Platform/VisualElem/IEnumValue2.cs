// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IEnumValue2 : IEnumValue
    {
        string VisibilityAttributeValue { get; }
    }
}
