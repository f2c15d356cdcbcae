// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IDownloadInfo
    {
        IDownloadPOUPointerLocation DownloadPOUPointerLocation { get; }

        IRelocCodeLocation RelocCodeLocation { get; }

        IGlobalExitPointerLocation GlobalExitPointerLocation { get; }

        IGlobalInitPointerLocation GlobalInitPointerLocation { get; }

        ICodeInitLocation CodeInitLocation { get; }

        IExternalReference[] ExternalReferences { get; }

        IArea[] Areas { get; }

        Guid DataId { get; }

        Guid CodeId { get; }

        ICodePiece[] CodePieces { get; }
    }
}
