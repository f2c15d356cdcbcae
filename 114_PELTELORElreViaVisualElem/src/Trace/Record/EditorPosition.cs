namespace PELTELOR.ElreVia.VisualElem.Trace.Record
{
    /// <summary>
    /// Abpassung an die Stellen aller konfigurierbarer Angaben.
    /// </summary>
    public enum EditorPosition
    {
        /// <summary>
        /// Places in the record settings that can be enabled, hidden or given an error. Undefined
        /// is 0.
        /// </summary>
        Undefined,
        Task,
        Trigger,
        TriggerVariable,
        TriggerEdge,
        PostTrigger,
        TriggerLevel,
        RecordCondition,
        PersistentRecord,
        CopyFromTrace,
        TrendStorage,
        AppearanceSetting
    }
}
