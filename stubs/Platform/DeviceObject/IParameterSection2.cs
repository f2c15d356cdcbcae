// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameterSection2 : PELTELOR.ElreVia.DeviceObject.IParameterSection
    {
        PELTELOR.ElreVia.DeviceObject.IParameterSection2[] SubSections { get; }

        string Name { get; }

        PELTELOR.ElreVia.DeviceObject.IParameterSection2 AddSubSection(PELTELOR.ElreVia.DeviceObject.IStringRef srName, PELTELOR.ElreVia.DeviceObject.IStringRef srHelp, int arg2);

        void RemoveSubSection(object section);

        PELTELOR.ElreVia.DeviceObject.IParameterSection2 AddSubSection(PELTELOR.ElreVia.DeviceObject.IStringRef itemname, PELTELOR.ElreVia.DeviceObject.IStringRef itemhelp);
    }
}
