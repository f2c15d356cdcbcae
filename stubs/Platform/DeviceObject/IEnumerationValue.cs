// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IEnumerationValue
    {
        string Description { get; }

        string VisibleName { get; }

        string Identifier { get; }
    }
}
