// Stand-in helper of the simulated devices: one entry of the logger of a simulated controller.
using System;
using PELTELOR.ElreVia.Logging;

namespace PELTELOR.ElreVia.Core.Online.GwClient
{
    public class SimulatedLogEntry
    {
        public SimulatedLogEntry(DateTime timeStamp, LogSeverity severity, uint uiComponentId, string stText)
        {
            TimeStamp = timeStamp;
            Severity = severity;
            ComponentId = uiComponentId;
            Text = stText;
        }

        public DateTime TimeStamp { get; private set; }

        public LogSeverity Severity { get; private set; }

        public uint ComponentId { get; private set; }

        public string Text { get; private set; }
    }
}
