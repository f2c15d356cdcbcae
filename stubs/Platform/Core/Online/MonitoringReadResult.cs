// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Online
{
    public class MonitoringReadResult
    {
        public MonitoringReadResult(object unknown)
        {
        }

        public MonitoringReadResult(MonitoringErrorCode unknown, ushort usId)
        {
        }

        public MonitoringReadResult(MonitoringErrorCode unknown, ushort usId, byte[] arrbData)
        {
        }
        public byte[] Value { get; set; }

        public int Code { get; set; }

        public int VarId { get; set; }
    }
}
