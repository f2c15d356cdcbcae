// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.OnlineUI
{
    public class OnlineUIServicesEventArgs : EventArgs
    {
        public Guid OnlineApplicationGuid { get; set; }
    }
}
