// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    /// <summary>A project taking part in a compare.</summary>
    public interface ICompareProject
    {
        int ProjectHandle { get; }

        /// <summary>The text shown above the project's side.</summary>
        string Label { get; }

        /// <summary>Whether the project is deleted from disk when the compare ends.</summary>
        bool DeleteProject { get; }

        /// <summary>Whether the project is closed when the compare ends.</summary>
        bool CloseProject { get; }
    }
}
