// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameterSet2 : IParameterSet
    {
        IStringTable StringTable { get; }

        IParameter AddParameter(long eTC_FSOE_NUMBEROFCRCSLAVES, IStringRef strName, IStringRef strDesc, AccessRight read, AccessRight read4, ChannelType none, string datatypestr, object section);

        IParameterSection2 AddParameterSection(object arg0, object arg1, int arg2);

        IParameterSection2[] GetTopLevelSections();

        void RemoveParameterSection(IParameterSection2 section);


    }
}
