namespace PELTELOR.ElreVia.VisualElem.Trace.Variable
{
    /// <summary>
    /// Gültige Punkttypen
    /// </summary>
    public enum EPointType : byte
    {
        /// <summary>
        /// Stored as a byte. None means that no point marker is drawn.
        /// </summary>
        Dot,
        Cross,
        None
    }
}
