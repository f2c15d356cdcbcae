namespace PELTELOR.ElreVia.VisualElem.Trend.Advanced
{
    using PELTELOR.ElreVia.VisualElem.Trace.Advanced;

    /// <summary>
    /// Schnittstelle des ViewListener von
    /// <see cref="PELTELOR.ElreVia.VisualElem.Trace.Advanced.AdvancedSettingsDlg"/>.
    /// </summary>
    internal interface IAdvancedSettingsDialogViewListener:PELTELOR.ElreVia.VisualElem.Trace.Advanced.IAdvancedSettingsDialogViewListener
    {
        /// <summary>
        /// Anzahl der zusätzlichen Millisekunden eingeben.
        /// </summary>
        void AdditionalRuntimeBufferForNMillisecondsChanged(string stMilliseconds);
    }
}
