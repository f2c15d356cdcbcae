// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IDownloadInfo
    {
        PELTELOR.ElreVia.Utilities.IDownloadPOUPointerLocation DownloadPOUPointerLocation { get; }

        PELTELOR.ElreVia.Utilities.IRelocCodeLocation RelocCodeLocation { get; }

        PELTELOR.ElreVia.Utilities.IGlobalExitPointerLocation GlobalExitPointerLocation { get; }

        PELTELOR.ElreVia.Utilities.IGlobalInitPointerLocation GlobalInitPointerLocation { get; }

        PELTELOR.ElreVia.Utilities.ICodeInitLocation CodeInitLocation { get; }

        PELTELOR.ElreVia.Core.Objects.IExternalReference[] ExternalReferences { get; }

        PELTELOR.ElreVia.Utilities.IArea[] Areas { get; }

        System.Guid DataId { get; }

        System.Guid CodeId { get; }

        object[] CodePieces { get; }
    }
}
