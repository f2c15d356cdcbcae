// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class LoggerEntriesLogger
    {
        public LoggerEntriesLogger()
        {
        }
        public PELTELOR.ElreVia.Controls.Controls.LoggerEntriesLoggerEntry[] Entry { get; set; }

        public string name { get; set; }
    }
}
