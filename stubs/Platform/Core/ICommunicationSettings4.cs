// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface ICommunicationSettings4 : ICommunicationSettings3
    {
        int MonitoringIntervalMsec { get; }
    }
}
