// Stand-in for the platform's service groups of monitoring.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public enum MonitoringServiceGroups : ushort
    {
        Monitoring2 = 27,
        MonitoringCmd = 28
    }
}
