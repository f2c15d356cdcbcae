namespace PELTELOR.ElreVia.VisualElem.Trace.Appearance
{
    /// <summary>
    /// Updater of a trace's trace manager variables' axis reference.
    /// </summary>
    internal sealed class TraceTraceMgrVariableAxisReferenceUpdater : ITraceMgrVariableAxisReferenceUpdater
    {

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="traceMgrPacket">
        /// The corresponding trace manager packet to update.
        /// </param>        
        internal TraceTraceMgrVariableAxisReferenceUpdater(ITraceMgrPacket traceMgrPacket)
        {
            _traceMgrPacket = traceMgrPacket;
        }


        #region ITraceMgrVariableAxisReferenceUpdater Members


        /// <summary>
        /// Begins updating the variables' Y axis references.
        /// </summary>
        /// <returns>
        /// The variables of the trace manager packet.
        /// </returns>
        public ITraceMgrVariable[] BeginUpdate()
        {
            // A trace edits the variables of the working packet directly, so there is no object to
            // fetch or release.
            return _traceMgrPacket.Variables;
        }

        
        /// <summary>
        /// Terminates updating the variables' Y axis references.
        /// </summary>
        /// <param name="bSomethingChanged"></param>
        public void Endpdate(bool bSomethingChanged)
        {
            // Nothing to do
        }


        #endregion


        #region Non-public members
        

        private ITraceMgrPacket _traceMgrPacket;
        

        #endregion

    }
}
