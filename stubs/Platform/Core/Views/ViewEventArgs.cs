// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.ToolBox;

namespace PELTELOR.ElreVia.Core.Views
{
    public class ViewEventArgs : EventArgs
    {
        public IToolBoxView View { get; set; }
    }
}
