// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PackageManagement
{
    public class PathChangedEventArgs : System.EventArgs
    {
        public PathChangedEventArgs(object arg0, PELTELOR.ElreVia.PackageManagement.IPath oldPath, PELTELOR.ElreVia.PackageManagement.IPath value)
        {
        }
        public PELTELOR.ElreVia.PackageManagement.IOldPath OldPath { get; set; }

        public PELTELOR.ElreVia.PackageManagement.INewPath NewPath { get; set; }
    }
}
