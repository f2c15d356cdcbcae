namespace PELTELOR.ElreVia.VisualElem.Trace.Variable
{
    /// <summary>
    /// Gültige Linientypen
    /// </summary>
    public enum ELineType : byte
    {
        /// <summary>
        /// Stored as a byte. None means that no line is drawn.
        /// </summary>
        Line,
        Step,
        None
    }
}
