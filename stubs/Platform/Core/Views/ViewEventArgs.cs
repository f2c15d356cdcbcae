// Stand-in for the platform's views: a view was opened or closed.
using System;

namespace PELTELOR.ElreVia.Core.Views
{
    public class ViewEventArgs : EventArgs
    {
        public ViewEventArgs(IView view)
        {
            View = view;
        }

        public IView View { get; private set; }
    }
}
