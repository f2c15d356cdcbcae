// Stand-in for the platform's commands of the monitoring service group.
namespace PELTELOR.ElreVia.Utilities
{
    public enum Monitoring2Commands : ushort
    {
        Read = 1,
        Write = 2,
        Force = 3
    }
}
