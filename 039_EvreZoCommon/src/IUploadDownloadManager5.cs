/*
 * Adds reading a single parameter's value, beside the collection-based GetParameterValues.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    [ReleasedInterface]
    public interface IUploadDownloadManager5 : IUploadDownloadManager4
    {
         void GetParameterValue(IDataElementNode dataElementNode);
    }
}
