/*
 * Wraps one combined position value of an object in a project as an ISourcePosition. Position and
 * PositionOffset are both taken apart from that value through PositionHelper.SplitPosition, and
 * PositionCombination returns it whole. Length is always zero, so the position marks a point, not
 * a range.
 */
using System;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Breakpoints
{
    /// <summary>
    /// A position of an object's text (line id and offset combined) as the compiler's breakpoint
    /// list looks breakpoints up by; it has no length.
    /// </summary>
    internal class MySourcePosition : ISourcePosition
    {
        private readonly int _nProjectHandle;
        private readonly Guid _objectGuid;
        /// <summary>
        /// Kept combined; the two split parts are recomputed on every read, never stored.
        /// </summary>
        private readonly long _nPosition;

        public MySourcePosition(int nProjectHandle, Guid objectGuid, long nPosition)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            _nPosition = nPosition;
        }

        public short Length
        {
            get { return 0; }
        }

        public long Position
        {
            get
            {
                // Both parts are produced by the split; this getter keeps the line part and drops
                // the offset.
                long lPosition;
                short nOffset;
                PositionHelper.SplitPosition(_nPosition, out lPosition, out nOffset);
                return lPosition;
            }
        }

        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        public short PositionOffset
        {
            get
            {
                long lPosition;
                short nOffset;
                // Same split as Position, this time keeping the offset.
                PositionHelper.SplitPosition(_nPosition, out lPosition, out nOffset);
                return nOffset;
            }
        }

        public long PositionCombination
        {
            get { return _nPosition; }
        }

        public int ProjectHandle
        {
            get { return _nProjectHandle; }
        }
    }
}
