// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.IECTextEditor
{
    public interface IIECTextEditor : PELTELOR.ElreVia.Core.Views.IEditorView, PELTELOR.ElreVia.Core.Views.IView
    {
        System.Windows.Forms.Control Control { get; }

        void Reload();

        void GetSelection(out long lPosition, out int iLength);

        void Select(long lTexteditorStyleOffset, int iLength);

        void Initialize(PELTELOR.ElreVia.Core.Objects.IEditor editor, object smallIcon, object largeIcon, PELTELOR.ElreVia.Core.Objects.ITextDocumentProvider textDocumentProvider, PELTELOR.ElreVia.Core.Objects.MonitoringMode monitoringMode, bool bAutoDeclare);

        void SetObject(int nProjectHandle, System.Guid objectGuid);

        void Mark(long nPosition, int nLength, object tag);

        void UnmarkAll(object tag);
    }
}
