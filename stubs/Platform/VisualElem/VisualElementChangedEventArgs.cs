// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.VisualElem
{
    public class VisualElementChangedEventArgs : EventArgs
    {
        public VisualElementChangedEventArgs(object arg0)
        {
        }
    }
}
