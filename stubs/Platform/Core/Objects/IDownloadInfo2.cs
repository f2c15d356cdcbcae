// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IDownloadInfo2 : IDownloadInfo
    {
        IDataLocation TargetInformationLocation { get; }
    }
}
