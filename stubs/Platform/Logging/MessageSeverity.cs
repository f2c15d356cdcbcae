// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Logging
{
    public class MessageSeverity
    {
        public static PELTELOR.ElreVia.Core.Online.LoggerError SEVERITY_INFO { get; set; }
    }
}
