/*
 * Adds a GetTraceBinBytesFromDrive overload that reads one chosen section of the trace bin buffer.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    [ReleasedInterface]
    public interface IUploadDownloadManager4 : IUploadDownloadManager3
    {
        byte[] GetTraceBinBytesFromDrive(TraceBinBufferSection traceBinBufferSection);
    }
}
