// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.NavigatorControl
{
    public interface INavigatorControl4 : PELTELOR.ElreVia.Controls.INavigatorControl3, PELTELOR.ElreVia.Core.Views.IView
    {
        event System.EventHandler FocusEnter;

        event System.EventHandler PopupContextMenu;

        event System.EventHandler SelectionChanged;

        event System.EventHandler PerformAction;

        bool ShowMenuSortType { get; set; }

        bool SortByType { get; set; }

        bool SortAscending { get; set; }

        bool ShowTools { get; set; }

        bool EnablePerformAction { get; set; }

        bool ReadOnly { get; set; }

        System.Guid PersistenceGuid { get; set; }

        void Refill();

        void SetContent(int arg0, System.Guid theGuid, PELTELOR.ElreVia.NavigatorControl.NavigatorControlFilterCallback arg2, object arg3);

        void SetAppearance(object m_icoSmall, object m_icoLarge, string name, PELTELOR.ElreVia.Core.Views.DockingPosition left, PELTELOR.ElreVia.Core.Views.DockingPosition all, PELTELOR.ElreVia.Core.Objects.NavigatorRenderingCallback arg5, object arg6);
    }
}
