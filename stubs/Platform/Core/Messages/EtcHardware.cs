// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Messages
{
    public enum EtcHardware
    {
        ETC_SLAVESTATE_INIT,
        ETC_SLAVESTATE_PREOP,
        ETC_SLAVESTATE_BOOTSTRAP,
        ETC_SLAVESTATE_SAVEOP,
        ETC_SLAVESTATE_OP
    }
}
