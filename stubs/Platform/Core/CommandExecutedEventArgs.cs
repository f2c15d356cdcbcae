// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class CommandExecutedEventArgs : AbstractCommandExecutionEventArgs
    {
        public bool ExcecutionCancelled { get; set; }
    }
}
