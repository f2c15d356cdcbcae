// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.ToolBox
{
    public interface IToolBoxView2 : IToolBoxView
    {
        event EventHandler SelectedTabChanged;
    }
}
