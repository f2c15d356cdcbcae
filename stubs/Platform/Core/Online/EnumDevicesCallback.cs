// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public delegate void EnumDevicesCallback(ITargetDescription devDesc, IAsyncResult asyncRes);
}
