// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameter3 : PELTELOR.ElreVia.DeviceObject.IParameter2
    {
        void SetName(PELTELOR.ElreVia.DeviceObject.IStringRef str);

        void MoveToSection(PELTELOR.ElreVia.DeviceObject.IParameterSection2 section);
    }
}
