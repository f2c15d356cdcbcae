namespace PELTELOR.ElreVia.VisualElem.Trace.Advanced
{
	/// <summary>
	/// The callbacks that show sampling and buffer values in the advanced settings view.
	/// </summary>
	interface IAdvancedSettingsDialogModelListener
	{
        /// <summary>
        /// Displays the sampling period
        /// </summary>
        /// <param name="uiCycleStep">Sampling period</param>
        void ShowCycleStep(uint uiCycleStep);

        /// <summary>
        /// Displays the selectable sampling periods
        /// </summary>
        /// <param name="uiCycleSteps">Selectable sampling periods</param>
        void ShowCycleSteps(uint[] uiCycleSteps);

        /// <summary>
        /// Displays the buffer size
        /// </summary>
        /// <param name="uiBufferSize">Buffer size</param>
		void ShowBufferSize(uint uiBufferSize);

        /// <summary>
        /// Displays the buffer duration
        /// </summary>
        /// <param name="stDuration">Buffer duration as text</param>
        void ShowBufferDuration(string stDuration);

        /// <summary>
        /// Displays the time between two samples
        /// </summary>
        /// <param name="stDuration">Time between samples as text</param>
        void ShowTimeBetweenSamples(string stDuration);

        /// <summary>
        /// Displays the time axis range description
        /// </summary>
        /// <param name="stDescription">Time axis range description</param>
        void ShowTimeAxisRangeDescription(string stDescription);
    }
}
