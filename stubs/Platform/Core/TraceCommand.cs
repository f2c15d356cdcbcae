// Stand-in for the platform's commands of the trace manager service group.
namespace PELTELOR.ElreVia.Core
{
    public enum TraceCommand : ushort
    {
        createPacket = 1,
        addVariable = 2,
        startPacket = 3,
        stopPacket = 4,
        completePacket = 5,
        storePacket = 6,
        restorePacket = 7,
        getConfigFromFile = 8,
        readPacket = 9,
        readPacketList = 10,
        cfgOpen = 11,
        cfgClose = 12,
        resetTrigger = 13,
        deletePacket = 14,
        readPacketConfig = 15
    }
}
