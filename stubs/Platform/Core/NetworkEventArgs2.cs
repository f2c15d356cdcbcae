// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class NetworkEventArgs2 : EventArgs
    {
        public NetworkEventArgs2(object arg0, long id, int i, object insert)
        {
        }
    }
}
