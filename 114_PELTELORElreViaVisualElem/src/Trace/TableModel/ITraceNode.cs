namespace PELTELOR.ElreVia.VisualElem.Trace.TableModel
{
    using PELTELOR.ElreVia.Controls.Controls;

    /// <summary>
    /// Knoten-Interface, welches Trace-spezifische Informationen enthält.
    /// </summary>
    public interface ITraceNode : ITreeTableNode
    {
        /// <summary>
        /// Liefert Wahrheitswert, ob der übergebene Knoten die Konfiguration eines Recordings ist.
        /// </summary>
        bool IsRecord();
    }
}
