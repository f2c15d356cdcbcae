// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class NWLElementPosition
    {
        public static long OwnerField { get; set; }

        public static long PanelItem { get; set; }

        public static long Network { get; set; }

        public static long Full { get; set; }

        public static long EnParam { get; set; }

        public static long Combine(object id, long lElementPosition)
        {
            throw new NotImplementedException();
        }
        public static void Split(long nOffsetInPosition, out long nObjId, out long nElement)
        {
            throw new NotImplementedException();
        }
    }
}
