/*
 * Declares what the trend advanced settings dialog is told to display. This covers the selectable
 * cycle steps and the chosen one, the extra runtime buffer in milliseconds, the time between
 * samples as text, and errors per EditorPosition.
 */
using PELTELOR.ElreVia.VisualElem.Trace.Advanced;

namespace PELTELOR.ElreVia.VisualElem.Trend.Advanced
{
    internal interface IAdvancedSettingsDialogModelListener
    {
        void ShowCycleSteps(uint[] uiCycleSteps);

        void ShowCycleStep(uint uiCycleStep);

        void ShowAdditionalRuntimeBufferForNMilliseconds(uint uiMilliseconds);

        /// <summary>
        /// Anzeige der Zeit zwischen den Messungen.
        /// </summary>
        void ShowTimeBetweenSamples(string stTime);

        void ShowError(EditorPosition editorPosition, string stErrorMsg);
    }
}
