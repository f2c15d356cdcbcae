// Stand-in for the platform's IOnlineDevice interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice3 : IOnlineDevice2
    {
        PELTELOR.ElreVia.Core.Online.IDeviceTraceManager CreateTraceManager(PELTELOR.ElreVia.Core.ITraceObjectFactory traceObjectFactory);

        void LoadBootApplication(string stAppName);

        void RegisterBootApplication(string stAppName);
    }
}
