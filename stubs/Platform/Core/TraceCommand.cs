// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public enum TraceCommand
    {
        createPacket,
        addVariable,
        startPacket,
        stopPacket,
        completePacket,
        storePacket,
        restorePacket,
        getConfigFromFile,
        readPacket,
        readPacketList,
        cfgOpen,
        cfgClose,
        resetTrigger,
        deletePacket,
        readPacketConfig
    }
}
