// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class TimeSpanAxis
    {
        public TimeSpanAxis()
        {
        }
        public event EventHandler<VisibleRangeChangedEventArgs> VisibleRangeChanged;

        public object VisibleRange { get; set; }

        public string CursorTextFormatting { get; set; }

        public string TextFormatting { get; set; }
    }
}
