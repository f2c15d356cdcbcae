namespace PELTELOR.ElreVia.FileCommands
{
    /// <summary>
    /// Control how aggressive the compression should be performed
    /// </summary>
    public enum ProjectCompressionLevel
    {
        /// <summary>
        /// Least compress
        /// </summary>
        Least = 0,

        /// <summary>
        /// Medium compress
        /// </summary>
        Medium = 1,

        /// <summary>
        /// Most compress
        /// </summary>
        Most = 2
    }
}
