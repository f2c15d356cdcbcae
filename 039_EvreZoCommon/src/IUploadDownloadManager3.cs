/*
 * Adds reading the trace bin buffer from the drive as bytes.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    [ReleasedInterface]
    public interface IUploadDownloadManager3 : IUploadDownloadManager2
    {
        byte[] GetTraceBinBytesFromDrive();
    }
}
