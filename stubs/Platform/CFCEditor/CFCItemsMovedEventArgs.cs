// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.CFCEditor
{
    public class CFCItemsMovedEventArgs : EventArgs
    {
        /// <summary>
        /// Unlike the platform's, both constructors here drop their arguments, so the properties
        /// stay at their defaults.
        /// </summary>
        public CFCItemsMovedEventArgs(Guid s_dndBeginDragObjectGuid, Guid s_dndEndDragObjectGuid, long[] idsToMove, Point ptPosition)
        {
        }

        public CFCItemsMovedEventArgs(long[] arg0, Point movement)
        {
        }
        public long[] ItemIds { get; set; }

        public Point Offset { get; set; }

        public object GuidDestObj { get; set; }

        public object GuidSourceObj { get; set; }
    }
}
