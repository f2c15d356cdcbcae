namespace PELTELOR.ElreVia.VisualElem.Trace.Objects
{
    /// <summary>
    /// Unterscheidung der Achsen eines Trace.
    /// </summary>
    internal enum EAxis:byte
    {
        /// <summary>
        /// X-Achse als Zeitachse.
        /// </summary>
        TimeAxis,

        /// <summary>
        /// Gemeinsame y-Achse.
        /// </summary>
        YCommon,

        /// <summary>
        /// Zusätzliche y-Achse.
        /// </summary>
        AdditionalYAxis,
    }
}
