/*
 * Adds a settable AutoWritePowerDefaults flag to the upload and download manager.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    [ReleasedInterface]
    public interface IUploadDownloadManager7 : IUploadDownloadManager6
    {
        bool AutoWritePowerDefaults
        {
            get;
            set;
        }
    }
}
