// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Controls
{
    public delegate void ChangedEventHandler(object sender, EventArgs e);
}
