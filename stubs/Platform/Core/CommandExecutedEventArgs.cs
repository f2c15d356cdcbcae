// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class CommandExecutedEventArgs : EventArgs
    {
        public bool ExcecutionCancelled { get; set; }

        public Guid CommandGuid { get; set; }
    }
}
