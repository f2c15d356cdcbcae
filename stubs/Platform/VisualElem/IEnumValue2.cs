// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IEnumValue2 : PELTELOR.ElreVia.Core.Components.IEnumValue
    {
        string VisibilityAttributeValue { get; }
    }
}
