// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public delegate void NetworkEventHandler(object sender, NetworkEventArgs2 e);
}
