// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Views
{
    public interface IEditorView : IView, PELTELOR.ElreVia.Core.Objects.IEditor
    {
        IEditor Editor { get; }

        void Select(long nPosition, int nLength);

        void GetSelection(out long pos, out int nLength);

        int ComparePositions(long posX, long posY);
    }
}
