// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.NavigatorControl
{
    public interface INavigatorControl : PELTELOR.ElreVia.Core.Views.IView
    {
        PELTELOR.ElreVia.Core.Objects.ISVNode[] SelectedSVNodes { get; set; }

        int ProjectHandle { get; }

        PELTELOR.ElreVia.Core.Objects.ISVNode[] AllSVNodes { get; }

        System.Windows.Forms.Control Control { get; }

        event System.EventHandler PerformAction;

        event System.EventHandler SelectionChanged;

        bool ReadOnly { get; set; }

        bool MultiSelect { get; set; }

        System.Guid StructuredViewGuid { get; }

        object CallbackData { get; }

        event System.EventHandler PopupContextMenu;

        event System.EventHandler FocusEnter;

        bool SortByType { get; set; }

        bool SortAscending { get; set; }

        bool ShowTools { get; set; }

        bool EnablePerformAction { get; set; }

        System.Guid PersistenceGuid { get; set; }

        void Focus();

        void UpdateNodes(object gdsToUpdate);

        void Refill();

        void SetContent(int nPleaseWaitProjectHandle, System.Guid gUID_STRUCTUREDVIEW, PELTELOR.ElreVia.NavigatorControl.NavigatorControlFilterCallback navigatorCallback, object pcc);

        void SetAppearance(object smallIcon, object largeIcon, string stName, PELTELOR.ElreVia.Core.Views.DockingPosition defaultDockingPosition, PELTELOR.ElreVia.Core.Views.DockingPosition arg4, PELTELOR.ElreVia.Core.Objects.NavigatorRenderingCallback arg5, PELTELOR.ElreVia.Core.Views.IViewFactory arg6);
    }
}
