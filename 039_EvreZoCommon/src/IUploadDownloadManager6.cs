/*
 * Adds a ForceWriteParameterValueNoConfigModeCheck overload that also takes the value to write as
 * an object.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    [ReleasedInterface]
    public interface IUploadDownloadManager6 : IUploadDownloadManager5
    {
        void ForceWriteParameterValueNoConfigModeCheck(IDataElementNode dataElementNode, object newValue);
    }
}
