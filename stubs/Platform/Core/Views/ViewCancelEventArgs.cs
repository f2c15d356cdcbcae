// Stand-in for the platform's views: a view is about to open or close; a listener may cancel.
using System;

namespace PELTELOR.ElreVia.Core.Views
{
    public class ViewCancelEventArgs : EventArgs
    {
        public ViewCancelEventArgs(IView view)
        {
            View = view;
        }

        public IView View { get; private set; }

        public bool Cancel { get; set; }
    }
}
