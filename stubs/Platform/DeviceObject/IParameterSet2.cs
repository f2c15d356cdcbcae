// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameterSet2 : PELTELOR.ElreVia.DeviceObject.IParameterSet
    {
        PELTELOR.ElreVia.DeviceObject.IStringTable StringTable { get; }

        PELTELOR.ElreVia.DeviceObject.IParameter AddParameter(long eTC_FSOE_NUMBEROFCRCSLAVES, PELTELOR.ElreVia.DeviceObject.IStringRef strName, PELTELOR.ElreVia.DeviceObject.IStringRef strDesc, PELTELOR.ElreVia.DeviceObject.AccessRight read, PELTELOR.ElreVia.DeviceObject.AccessRight read4, PELTELOR.ElreVia.DeviceObject.ChannelType none, string datatypestr, object section);

        PELTELOR.ElreVia.DeviceObject.IParameter GetParameter(long cAN_DEVICE_DEVICETYPE);

        PELTELOR.ElreVia.DeviceObject.IParameterSection2 AddParameterSection(object arg0, object arg1, int arg2);

        PELTELOR.ElreVia.DeviceObject.IParameterSection2[] GetTopLevelSections();

        void RemoveParameterSection(PELTELOR.ElreVia.DeviceObject.IParameterSection2 section);

        void RemoveParameter(long lParameterID);

        bool Contains(long lParameterID);

        PELTELOR.ElreVia.DeviceObject.IParameter AddParameter(long cAN_DEVICE_EXPERTSETTINGS, string stname, PELTELOR.ElreVia.DeviceObject.AccessRight readWrite, PELTELOR.ElreVia.DeviceObject.AccessRight readWrite3, PELTELOR.ElreVia.DeviceObject.ChannelType chtype, string arg5);
    }
}
