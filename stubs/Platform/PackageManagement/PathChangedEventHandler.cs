// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.PackageManagement;

namespace PELTELOR.ElreVia.PackageManagement
{
    public delegate void PathChangedEventHandler(object sender, PathChangedEventArgs e);
}
