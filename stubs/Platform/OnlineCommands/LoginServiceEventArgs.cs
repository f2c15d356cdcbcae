// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.OnlineCommands
{
    public class LoginServiceEventArgs : EventArgs
    {
        public IEnumerable<Guid> ApplicationObjectGuids { get; set; }
    }
}
