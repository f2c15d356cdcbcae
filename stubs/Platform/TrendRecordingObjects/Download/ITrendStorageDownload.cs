// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TrendRecordingObjects.Download
{
    public interface ITrendStorageDownload
    {
        string TrendStorageFileName { get; }

        System.IO.FileStream GetFileStream();
    }
}
