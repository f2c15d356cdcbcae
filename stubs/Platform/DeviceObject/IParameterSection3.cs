// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameterSection3 : PELTELOR.ElreVia.DeviceObject.IParameterSection2
    {
        string Name { get; }

        int Id { get; }

        object Section { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.DeviceObject.IParameterSection3> SubSections { get; }

        void SetName(PELTELOR.ElreVia.DeviceObject.IStringRef strRef);
    }
}
