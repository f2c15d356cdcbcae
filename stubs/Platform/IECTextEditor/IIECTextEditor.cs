// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.IECTextEditor
{
    public interface IIECTextEditor : IEditorView, IView
    {
        Control Control { get; }

        void Reload();

        void GetSelection(out long lPosition, out int iLength);

        void Select(long lTexteditorStyleOffset, int iLength);

        void Initialize(IEditor editor, System.Drawing.Icon smallIcon, System.Drawing.Icon largeIcon, ITextDocumentProvider textDocumentProvider, MonitoringMode monitoringMode, bool bAutoDeclare);

        void SetObject(int nProjectHandle, Guid objectGuid);

        void Mark(long nPosition, int nLength, object tag);

        void UnmarkAll(object tag);
    }
}
