// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class LoggerEntriesLoggerEntry
    {
        public LoggerEntriesLoggerEntry()
        {
        }
        public string timestamp { get; set; }

        public string severity { get; set; }

        public string Value { get; set; }

        public string component { get; set; }

        public string infoId { get; set; }

        public string user { get; set; }
    }
}
