// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
    public class PathChangedEventArgs : EventArgs
    {
        public PathChangedEventArgs(object arg0, IPath oldPath, IPath value)
        {
        }
        public IOldPath OldPath { get; set; }

        public INewPath NewPath { get; set; }
    }
}
