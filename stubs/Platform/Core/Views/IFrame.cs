// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Views
{
    public interface IFrame : IEditorFrame
    {
        IView ActiveView { get; set; }

        IEditorView EditorViewInFront { get; set; }

        event ViewCancelEventHandler ViewOpening;

        IView OpenView(Guid factoryGuid, object instanceData);

        void CloseView(IView view);

        IView[] GetViews(Guid factoryGuid);
        IViewFactoryManager ViewFactoryManager { get; }

        IWin32Window Form { get; }

        IMessageService MessageService { get; }

        event EventHandler<ViewEventArgs> ViewClosed;

        event EventHandler<ViewEventArgs> ViewOpened;

        void DisplayContextMenu(Guid category, Guid[] commandGuids, object contextMenuCallback, object textArea, Point point);

        IEditorView OpenEditorView(IMetaObjectStub mos, Guid fact, object arg2);

        IEditorView[] GetEditorViews();

        System.Drawing.Icon GetIconForObject(IMetaObjectStub signature, bool bSmall);

        IView[] GetViews();

        IView OpenView(Guid factoryGuid, object instanceData, bool bActivate);

        void UpdateCaption(IView view);
        System.Drawing.Icon GetCommonIcon(string stIconName);
    }
}
