// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class BreakpointPositionList
    {
        /// <summary>
        /// Here the arguments are dropped: Positions, Lengths stay null, TimeStamp 0.
        /// </summary>
        public BreakpointPositionList(long[] poslist, int[] lenlist, int timeStamp)
        {
        }
        public int[] Lengths { get; set; }

        public long[] Positions { get; set; }

        public int TimeStamp { get; set; }

        public bool IsPosition(long nPosition, out long nStartPosition, out int nLength)
        {
            throw new NotImplementedException();
        }
    }
}
