namespace PELTELOR.ElreVia.VisualElem.Trace.Copy
{
    using PELTELOR.ElreVia.TraceObject;

    /// <summary>
    /// Schnittstelle des ViewListener von <see cref="PELTELOR.ElreVia.VisualElem.Trace.Copy.CopyFromTraceDialog"/>.
    /// </summary>
    internal interface ICopyFromTraceDialogViewListener
    {
        /// <summary>
        /// Starts the dialog logic for the project given by its handle.
        /// </summary>
        void Initialize(int nProjectHandle);

        /// <summary>
        /// Änderung des ausgewählten Trace.
        /// </summary>
        void TraceChanged(ITraceObject trace);

        /// <summary>
        /// Copies from the trace that was last chosen through TraceChanged.
        /// </summary>
        void ExecuteCopy();
    }
}
