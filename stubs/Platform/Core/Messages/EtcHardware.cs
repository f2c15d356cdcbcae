// Stand-in for the platform (declared from what its callers use): the EtherCAT slave states as the
// master reports them (the application layer state codes of the EtherCAT standard).
namespace PELTELOR.ElreVia.Core.Messages
{
    public static class EtcHardware
    {
        public const int ETC_SLAVESTATE_INIT = 1;
        public const int ETC_SLAVESTATE_PREOP = 2;
        public const int ETC_SLAVESTATE_BOOTSTRAP = 3;
        public const int ETC_SLAVESTATE_SAVEOP = 4;
        public const int ETC_SLAVESTATE_OP = 8;
    }
}
