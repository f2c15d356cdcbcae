// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameterSection
    {
        string Description { get; }

        string Name { get; }
    }
}
