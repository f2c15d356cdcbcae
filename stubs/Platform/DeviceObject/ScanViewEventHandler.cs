// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
    public delegate void ScanViewEventHandler(object sender, EventArgs e);
}
