// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.NavigatorControl
{
    public interface INavigatorControl : IView
    {
        event EventHandler PerformAction;

        event EventHandler SelectionChanged;

        event EventHandler PopupContextMenu;

        event EventHandler FocusEnter;

        ISVNode[] SelectedSVNodes { get; set; }

        ISVNode[] AllSVNodes { get; }

        int ProjectHandle { get; }

        Guid StructuredViewGuid { get; }

        object CallbackData { get; }

        bool ReadOnly { get; set; }

        bool MultiSelect { get; set; }

        bool SortByType { get; set; }

        bool SortAscending { get; set; }

        bool ShowTools { get; set; }

        bool EnablePerformAction { get; set; }

        Guid PersistenceGuid { get; set; }

        void Focus();

        void UpdateNodes(Guid[] objectGuids);

        void Refill();

        void SetContent(int nProjectHandle, Guid structuredViewGuid, NavigatorControlFilterCallback callback, object callbackData);

        void SetAppearance(Icon smallIcon, Icon largeIcon, string stCaption, DockingPosition defaultDockingPosition, DockingPosition possibleDockingPositions, NavigatorRenderingCallback renderingCallback, object renderingCallbackData);
    }
}
