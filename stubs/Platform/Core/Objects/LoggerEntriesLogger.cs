// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class LoggerEntriesLogger
    {
        public LoggerEntriesLogger()
        {
        }
        public LoggerEntriesLoggerEntry[] Entry { get; set; }

        public string name { get; set; }
    }
}
