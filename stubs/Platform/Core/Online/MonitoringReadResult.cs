// Stand-in for the platform's monitoring read result: the answer of the device for one monitored
// expression, by its id.
namespace PELTELOR.ElreVia.Core.Online
{
    public class MonitoringReadResult
    {
        public MonitoringReadResult(MonitoringErrorCode code)
            : this(code, 0, null)
        {
        }

        public MonitoringReadResult(MonitoringErrorCode code, ushort usId)
            : this(code, usId, null)
        {
        }

        public MonitoringReadResult(MonitoringErrorCode code, ushort usId, byte[] arrbData)
        {
            Code = code;
            VarId = usId;
            Value = arrbData;
        }

        public MonitoringErrorCode Code { get; private set; }

        public ushort VarId { get; private set; }

        public byte[] Value { get; private set; }
    }
}
