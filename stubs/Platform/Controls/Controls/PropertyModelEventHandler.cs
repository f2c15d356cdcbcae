// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public delegate void PropertyModelEventHandler(object sender, PropertyModelEventArgs e);
}
