// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls
{
    public enum PackageDesignerFileOptions
    {
        NoMove,
        MoveFile,
        CopyFile,
        FileLocation,
        FileName,
        Copy,
        Move,
        Link
    }
}
