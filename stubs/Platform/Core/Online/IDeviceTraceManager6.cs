// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IDeviceTraceManager6 : IDeviceTraceManager5
    {
        object ReadTrVariableByTimestamp(object variable, ulong ulPacketTimeStamp, out uint dwOffsetTime, out byte[] bufData);
    }
}
