namespace PELTELOR.ElreVia.VisualElem.Trace.Record
{
    /// <summary>
    /// Unterscheidung der Variablen-Kategorien der Trace-Aufzeichnung.
    /// </summary>
    public enum EKindOfVariable : byte
    {
        /// <summary>Nicht festgelegt</summary>
        Undefined,
        /// <summary>Trigger-Variable</summary>
        TriggerVariable,
        /// <summary>Aufzeichnungsbedingung</summary>
        RecordCondition,
    }
}
