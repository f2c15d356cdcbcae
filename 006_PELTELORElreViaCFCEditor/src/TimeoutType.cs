namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// Kind of time limit used in routing.
    /// </summary>
    internal enum TimeoutType
    {
        /// <summary>
        /// Maximum time for a direct connection between two points
        /// </summary>
        SingleConnection,

        /// <summary>
        /// Maximum time for a complete trip
        /// </summary>
        WholeRouting
    }
}
