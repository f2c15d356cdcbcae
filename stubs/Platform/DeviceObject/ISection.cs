// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface ISection
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.DeviceEditor.SercosParameter> Parameters { get; }

        object stSectionName { get; }

        string Name { get; }
    }
}
