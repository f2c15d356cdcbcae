// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameterSet : System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.DeviceObject.IParameter>, PELTELOR.ElreVia.DeviceObject.IDataElementCollection
    {
        int Count { get; }

        PELTELOR.ElreVia.DeviceObject.IParameter AddParameter(long parameterID, string stName, PELTELOR.ElreVia.DeviceObject.AccessRight readWrite, PELTELOR.ElreVia.DeviceObject.AccessRight readWrite3, PELTELOR.ElreVia.DeviceObject.ChannelType chtype, string stType);

        void RemoveParameter(int outputInfoParamID);

        PELTELOR.ElreVia.DeviceObject.IParameter GetParameter(long parameterId);

        bool Contains(int parameterId);
        PELTELOR.ElreVia.DeviceObject.IDataElement this[int j] { get; }
    }
}
