// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public delegate void RepositorySourceMovingEventHandler(object sender, RepositorySourceMovingEventArgs e);
}
