// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    public delegate void ProjectClosedEventHandler(object sender, ProjectClosedEventArgs e);
}
