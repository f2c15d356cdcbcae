using PELTELOR.ElreVia.Utilities;

namespace CodeBase.ThreeS.Utilities
{
    /// <summary>
    /// A wrapper for the methods of the PositionHelper class. Until they can be
    /// changed to static classes, this change will have to stay.
    /// </summary>
    public static class PositionHelperWrapper
    {
        /// <summary>
        /// Combines the position id and position offset into a long value that can be used with methods from <see cref="IPosition"/>.
        /// </summary>
        /// <param name="positionId">The position's id.</param>
        /// <param name="positionOffset">The position's offset.</param>
        /// <returns>The combined position.</returns>
        public static long CombinePosition(long positionId, short positionOffset)
        {
            // The combined value is what IPosition members expect; pass it back through
            // SplitPosition rather than unpacking it by hand.
            return PositionHelper.CombinePosition(positionId, positionOffset);
        }

        /// <summary>
        /// Splits a long value obtained from methods in <see cref="IPosition"/> into position id and position offset.
        /// </summary>
        /// <param name="position">The position to be splitted.</param>
        /// <param name="positionId">The split out position id.</param>
        /// <param name="positionOffset">The split out position offset.</param>
        public static void SplitPosition(long position, out long positionId, out short positionOffset)
        {
            // Inverse of CombinePosition: a value built from an id and offset splits back into
            // that same id and offset.
            PositionHelper.SplitPosition(position, out positionId, out positionOffset);
        }
    }
}
