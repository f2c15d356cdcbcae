// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.NavigatorControl
{
    public interface INavigatorControl : IView
    {
        ISVNode[] SelectedSVNodes { get; set; }

        int ProjectHandle { get; }

        ISVNode[] AllSVNodes { get; }

        event EventHandler PerformAction;

        event EventHandler SelectionChanged;

        bool ReadOnly { get; set; }

        bool MultiSelect { get; set; }

        Guid StructuredViewGuid { get; }

        object CallbackData { get; }

        event EventHandler PopupContextMenu;

        event EventHandler FocusEnter;

        bool SortByType { get; set; }

        bool SortAscending { get; set; }

        bool ShowTools { get; set; }

        bool EnablePerformAction { get; set; }

        Guid PersistenceGuid { get; set; }

        void Focus();

        void UpdateNodes(object gdsToUpdate);

        void Refill();

        void SetContent(int nPleaseWaitProjectHandle, Guid gUID_STRUCTUREDVIEW, NavigatorControlFilterCallback navigatorCallback, object pcc);

        void SetAppearance(object smallIcon, object largeIcon, string stName, DockingPosition defaultDockingPosition, DockingPosition arg4, NavigatorRenderingCallback arg5, IViewFactory arg6);
    }
}
