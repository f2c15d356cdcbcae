using System.Collections;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// Orders the signal rows of a group by the bit position of their signals in the group.
    /// </summary>
    public class SignalBitPostionComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            return BitPosition(x).CompareTo(BitPosition(y));
        }

        private static long BitPosition(object node)
        {
            var signalNode = node as ConfigSignalNode;
            if (signalNode == null || signalNode.ItemData == null || signalNode.ItemData.Link == null)
                return long.MaxValue;
            return signalNode.ItemData.Link.usBitPos;
        }
    }
}
