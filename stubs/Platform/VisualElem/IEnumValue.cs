// Stand-in for the platform's visual element interfaces: a value of an enumeration type node (its
// name and the id of its display text); not the CommonUtility generic value of the same name.
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IEnumValue
    {
        string DisplayTextId { get; }

        string ValueName { get; }
    }
}
