// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.NavigatorControl
{
    public interface INavigatorControl4 : INavigatorControl3, IView
    {
        event EventHandler FocusEnter;

        event EventHandler PopupContextMenu;

        event EventHandler SelectionChanged;

        event EventHandler PerformAction;

        bool ShowMenuSortType { get; set; }

        bool SortByType { get; set; }

        bool SortAscending { get; set; }

        bool ShowTools { get; set; }

        bool EnablePerformAction { get; set; }

        bool ReadOnly { get; set; }

        Guid PersistenceGuid { get; set; }

        void Refill();

        void SetContent(int arg0, Guid theGuid, NavigatorControlFilterCallback arg2, object arg3);

        void SetAppearance(object m_icoSmall, object m_icoLarge, string name, DockingPosition left, DockingPosition all, NavigatorRenderingCallback arg5, object arg6);
    }
}
