// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Views
{
    public class ViewCancelEventArgs : EventArgs
    {
        public ViewCancelEventArgs(object editorView)
        {
        }
        public bool Cancel { get; set; }

        public IDiffView3 View { get; set; }
    }
}
