// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameter3 : IParameter2
    {
        void SetName(IStringRef str);

        void MoveToSection(IParameterSection section);
    }
}
