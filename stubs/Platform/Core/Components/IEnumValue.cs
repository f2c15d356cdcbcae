// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface IEnumValue
    {
        string DisplayTextId { get; }

        string ValueName { get; }
        string Default { get; set; }

        object Value { get; set; }
    }
}
