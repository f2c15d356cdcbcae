// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IFileReferenceManager
    {
        PELTELOR.ElreVia.Core.External.IDirectoryList GetDirectoryList(System.Guid vISUAL_BITMAP_SYSTEM_FOLDER_GUID);
    }
}
