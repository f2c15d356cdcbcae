namespace PELTELOR.ElreVia.VisualElem.Trace.Copy
{
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.TraceObject;
    using System.Collections.Generic;

    /// <summary>
    /// Schnittstelle des ModelListener von <see cref="PELTELOR.ElreVia.VisualElem.Trace.Copy.CopyFromTraceDialog"/>.
    /// </summary>
    internal interface ICopyFromTraceDialogModelListener
    {
        /// <summary>
        /// Enables or disables the control at the given dialog position.
        /// </summary>
        void SetEnabled(EditorPosition editorPosition, bool bEnable);

        /// <summary>
        /// Shows the message at the given position in the dialog.
        /// </summary>
        void ShowError(EditorPosition editorPosition, string stErrorMsg);

        /// <summary>
        /// Anzeige der verfügbaren Traces.
        /// </summary>
        void ShowAvailableTraces(ICollection<IObject> availableTraces);

        /// <summary>
        /// Anzeige eines Trace.
        /// </summary>
        void ShowTrace(ITraceObject trace);
    }
}
