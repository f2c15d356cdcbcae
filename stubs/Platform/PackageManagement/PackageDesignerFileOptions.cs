// Stand-in for the platform's package interfaces: how the package designer handles a file that an
// item refers to: left where it is, moved or copied into the package folder, or linked;
// FileLocation and FileName choose the parts of the path that are asked for.
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
    [Flags]
    public enum PackageDesignerFileOptions
    {
        NoMove = 1,
        MoveFile = 2,
        CopyFile = 4,
        Move = 8,
        Copy = 16,
        Link = 32,
        FileLocation = 64,
        FileName = 128
    }
}
