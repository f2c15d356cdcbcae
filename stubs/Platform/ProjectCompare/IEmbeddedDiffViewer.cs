// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>The viewer of the differences of two objects (or projects) that a diff view hosts.</summary>
    public interface IEmbeddedDiffViewer
    {
        void AcceptSingle();

        void AcceptBlock();

        void AcceptProperties();

        int ChangesCount { get; }

        int DeletionsCount { get; }

        int AdditionsCount { get; }

        bool CanHandleIgnoreProperties { get; }

        bool CanHandleIgnoreComments { get; }

        bool CanHandleIgnoreWhitespace { get; }

        string RightLabel { get; }

        string LeftLabel { get; }

        bool CanOpposeChanges { get; }

        bool CanAcceptProperties { get; }

        bool CanAcceptSingle { get; }

        bool CanAcceptBlock { get; }

        bool CanPreviousDiff { get; }

        bool CanNextDiff { get; }

        Control EmbeddedControl { get; }

        Control[] Panes { get; }

        /// <summary>Computes the differences again (opposing changed rows when asked).</summary>
        void UpdateContents(bool bOpposeChanges);

        bool IsDirty();

        /// <summary>Writes the accepted differences into the left side (bCommit) or drops them.</summary>
        void Finish(bool bCommit);

        void PreviousDiff();

        void NextDiff();
    }
}
