// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Views
{
    public interface IFrame : PELTELOR.ElreVia.Core.IEditorFrame
    {
        PELTELOR.ElreVia.Core.Views.ReplaceView ActiveView { get; set; }

        PELTELOR.ElreVia.Core.Views.IEditorView EditorViewInFront { get; }

        event System.EventHandler<PELTELOR.ElreVia.Core.Views.ViewCancelEventArgs> ViewOpening;

        PELTELOR.ElreVia.Core.Views.IView OpenView(object typeGuid, object arg1);

        void CloseView(PELTELOR.ElreVia.Core.Views.IView view);

        PELTELOR.ElreVia.Core.Views.IView[] GetViews(object typeGuid);
        PELTELOR.ElreVia.Core.Views.IViewFactoryManager ViewFactoryManager { get; }

        System.Windows.Forms.IWin32Window Form { get; }

        PELTELOR.ElreVia.Core.IMessageService MessageService { get; }

        event System.EventHandler<PELTELOR.ElreVia.Core.Views.ViewEventArgs> ViewClosed;

        event System.EventHandler<PELTELOR.ElreVia.Core.Views.ViewEventArgs> ViewOpened;

        void DisplayContextMenu(System.Guid empty, System.Guid[] arg1, object contextMenuCallback, object textArea, System.Drawing.Point point);

        PELTELOR.ElreVia.Core.Views.IEditorView OpenEditorView(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub mos, System.Guid fact, object arg2);

        PELTELOR.ElreVia.Core.Views.IEditorView[] GetEditorViews();

        System.Drawing.Icon GetIconForObject(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub signature, bool arg1);

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Views.IView> GetViews();

        PELTELOR.ElreVia.Core.Views.IView OpenView(System.Guid gUID_MESSAGEVIEWFACTORY, object arg1, bool arg2);

        void UpdateCaption(PELTELOR.ElreVia.Core.Views.IView2 arg0);
        object GetCommonIcon(string arg0);
    }
}
