// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IDownloadInfo2 : PELTELOR.ElreVia.Utilities.IDownloadInfo
    {
        PELTELOR.ElreVia.Core.LanguageModel.IDataLocation TargetInformationLocation { get; }
    }
}
