// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ProjectCompare
{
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

        void UpdateContents(bool arg0);

        bool IsDirty();

        void Finish(bool arg0);

        void PreviousDiff();

        void NextDiff();
    }
}
