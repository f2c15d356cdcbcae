// Stand-in for the platform (declared from what its callers use).
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>The viewer of the differences of two objects (or projects) that a diff view hosts.</summary>
    public interface IEmbeddedDiffViewer
    {
        Control EmbeddedControl { get; }

        Control[] Panes { get; }

        /// <summary>Computes the differences again (opposing changed rows when asked).</summary>
        void UpdateContents(bool bOpposeChanges);

        /// <summary>Writes the accepted differences into the left side (bCommit) or drops them.</summary>
        void Finish(bool bCommit);

        bool IsDirty();

        bool CanNextDiff { get; }

        void NextDiff();

        bool CanPreviousDiff { get; }

        void PreviousDiff();

        bool CanAcceptBlock { get; }

        void AcceptBlock();

        bool CanAcceptSingle { get; }

        void AcceptSingle();

        bool CanAcceptProperties { get; }

        void AcceptProperties();

        bool CanOpposeChanges { get; }

        string LeftLabel { get; }

        string RightLabel { get; }

        bool CanHandleIgnoreWhitespace { get; }

        bool CanHandleIgnoreComments { get; }

        bool CanHandleIgnoreProperties { get; }

        int AdditionsCount { get; }

        int DeletionsCount { get; }

        int ChangesCount { get; }
    }
}
