// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameterSection2 : IParameterSection
    {
        IParameterSection2[] SubSections { get; }

        IParameterSection2 AddSubSection(IStringRef srName, IStringRef srHelp, int arg2);

        void RemoveSubSection(object section);

        IParameterSection2 AddSubSection(IStringRef itemname, IStringRef itemhelp);
    }
}
