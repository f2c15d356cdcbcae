namespace Hadron
{
    using System.Linq;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Redundancy;

    /// <summary>
    /// The piece of <see cref="RedundantMemoryUtils"/> with the size of the
    /// redundant symbolic variables.
    /// </summary>
    public static partial class RedundantMemoryUtils
    {
        /// <summary>
        /// The bytes of the redundant areas that are not I/O areas (those start with a direct
        /// address such as %IB0 or %QB0).
        /// </summary>
        private static long GetRedundantMemorySymbolVarsSize(IProject project, IRedundancyObject redundancyObject)
        {
            return redundancyObject.RedundantAreas.Where(area => !area.Start.StartsWith("%")).Sum(area => area.Size);
        }
    }
}
