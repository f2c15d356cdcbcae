namespace PELTELOR.ElreVia.VisualElem.Trace.Appearance
{
    /// <summary>
    /// BeginUpdate hands out the trace variables to update. The matching end call reports whether
    /// anything changed.
    /// </summary>
    interface ITraceMgrVariableAxisReferenceUpdater
    {
        /// <summary>
        /// Must be followed by the end-update call so that listeners are notified.
        /// </summary>
        ITraceMgrVariable[] BeginUpdate();

		/// <summary>
		/// Ends update of trace variable axis references
		/// </summary>
		/// <param name="bSomethingChanged">Set to true to signal to the interested listeners that one of the references has been changed</param>
		void Endpdate(bool bSomethingChanged);
    }
}
