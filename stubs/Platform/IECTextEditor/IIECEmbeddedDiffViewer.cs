// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.IECTextEditor
{
    public interface IIECEmbeddedDiffViewer
    {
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

        Control[] Panes { get; }

        Control EmbeddedControl { get; }

        bool IsDirty();

        void AcceptProperties();

        void AcceptSingle();

        void AcceptBlock();

        void PreviousDiff();

        void NextDiff();

        void Finish(bool bCommit);

        void UpdateContents(bool bOpposeChanges);

        void Initialize(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel, ITextDocumentProvider arg9);
    }
}
