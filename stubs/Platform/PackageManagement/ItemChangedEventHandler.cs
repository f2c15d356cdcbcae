// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
    public delegate void ItemChangedEventHandler(object sender, EventArgs e);
}
