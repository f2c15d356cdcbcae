/*
 * Defines integer-valued library states: download and installation progress, error kind, and
 * availability. Each enum has zero as its neutral value (None, NoError, Unknown).
 */
namespace PELTELOR.ElreVia.LibManEditor
{
    public enum LibraryDownloadState : int
    {
        None = 0,
        Pending = 1,
        Downloading = 2,
        DownloadFinished = 3,
        DownloadError = 4,
        Installing = 5,
        InstallationFinished = 6,
        InstallationError = 7,
        Canceled = 8
    }

    public enum LibraryErrorState : int
    {
        NoError = 0,
        Error = 1,
        DependencyError = 2
    }

    public enum LibraryState : int
    {
        Unknown = 0,
        Available = 1,
        Unavailable = 2,
        UnavailableOptional = 3,
        UnavailableNotRequired = 4,
        Unlicensed = 5
    }
}
