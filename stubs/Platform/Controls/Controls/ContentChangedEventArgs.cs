// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class ContentChangedEventArgs : EventArgs
    {
        public int Length { get; set; }

        public int Offset { get; set; }
    }
}
