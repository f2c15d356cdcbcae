// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceVariable4 : PELTELOR.ElreVia.Utilities.ITraceVariable3
    {
        bool Enabled { get; set; }
    }
}
