// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Whether a paste creates the copied folders anew or reuses folders of the same name.</summary>
    public enum PasteFolderHandling
    {
        /// <summary>Folders of the same name below the target are reused.</summary>
        PasteFolderHandling_Default,
        AlwaysAsk,
        /// <summary>Every copied folder is created.</summary>
        NeverSkip,
        AlwaysPaste,
        CreateExactCopy,
    }
}
