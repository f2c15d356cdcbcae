// Stand-in for the platform (declared from what its callers use).
using System.IO;

namespace PELTELOR.ElreVia.TrendRecordingObjects.Download
{
    public interface ITrendStorageDownload
    {
        string TrendStorageFileName { get; }

        FileStream GetFileStream();
    }
}
