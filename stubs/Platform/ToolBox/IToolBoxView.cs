// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.ToolBox
{
    public interface IToolBoxView : PELTELOR.ElreVia.Core.Views.IView
    {
        IToolBoxItem SelectedItem { get; set; }

        void InvalidateItems(object arg0);
        event EventHandler SelectedItemChanged;
    }
}
