namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.AssignmentDescription
{
    /// <summary>
    /// Ausgestaltung der Schnittstelle <see cref="IAssignmentDescription"/>, falls der Bezugspunkt eine Variablen-Konfiguration ist.
    /// 
    /// Diese Schnittstelle ist intern, wird also nicht in den öffentlichen API-Schnittstellen exponiert.
    /// </summary>
    internal interface ITraceMgrVariableAssignmentDescription : IAssignmentDescription
    {
        /// <summary>
        /// Liefert den zerobasierten Index in der Trace-Konfiguration.
        /// </summary>
        int Index { get; }
    }
}
