// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class LoggerEntries
    {
        public LoggerEntries()
        {
        }
        public PELTELOR.ElreVia.Core.Objects.LoggerEntriesLogger Logger { get; set; }
    }
}
