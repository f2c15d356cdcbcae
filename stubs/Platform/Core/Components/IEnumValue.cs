// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface IEnumValue : PELTELOR.ElreVia.CommonUtility.GenericValue.IGenericValue
    {
        string DisplayTextId { get; }

        string ValueName { get; }
    }
}
