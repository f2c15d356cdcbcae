// Stand-in for the platform's IDeviceTraceManager interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IDeviceTraceManager6 : IDeviceTraceManager5
    {
        /// <summary>The raw samples of one variable of a packet read at the time stamp (null when there are none), and the offset of their time.</summary>
        void ReadTrVariableByTimestamp(object variable, ulong ulPacketTimeStamp, out uint dwOffsetTime, out byte[] bufData);
    }
}
