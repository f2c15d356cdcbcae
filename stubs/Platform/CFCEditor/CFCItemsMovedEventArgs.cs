// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CFCEditor
{
    public class CFCItemsMovedEventArgs : System.EventArgs
    {
        public CFCItemsMovedEventArgs(System.Guid s_dndBeginDragObjectGuid, System.Guid s_dndEndDragObjectGuid, long[] idsToMove, System.Drawing.Point ptPosition)
        {
        }

        public CFCItemsMovedEventArgs(long[] arg0, System.Drawing.Point movement)
        {
        }
        public long[] ItemIds { get; set; }

        public System.Drawing.Point Offset { get; set; }

        public object GuidDestObj { get; set; }

        public object GuidSourceObj { get; set; }
    }
}
