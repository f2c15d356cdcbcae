namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
    /// <summary>
    /// Both counts are unsigned. A default instance reports zero RX and zero TX.
    /// </summary>
    public struct SRDOStatistic
    {
        /// <summary>
        /// count of active receiving SRDOs
        /// </summary>
        public uint uiRxSRDOCount;

        /// <summary>
        /// count of active transmitting SRDOs
        /// </summary>
        public uint uiTxSRDOCount;
    }
}
