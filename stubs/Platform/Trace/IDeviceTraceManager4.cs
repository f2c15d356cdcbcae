// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Trace
{
    public interface IDeviceTraceManager4 : IDeviceTraceManager3
    {
        bool ReadPacket3(object tmp, ulong ulPacketTimeStamp);

        void ResetTrigger(int packetHandle);

        void StopPacket(int packetHandle);

        void StartPacket(int packetHandle);

        void DeletePacket(string stPacketName);

        void CreatePacket(object tracePacket);

        object ReadPacketConfig(string stRecordName);

        List<string> ReadPacketList();
    }
}
