// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
    public class LogMessageEventArgs : EventArgs
    {
        public int ClassId { get; set; }

        public string LogMessage { get; set; }
    }
}
