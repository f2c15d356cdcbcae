namespace PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer
{
    /// <summary>
    /// A J1939 parameter group number (18 bits: data page, PDU format, PDU specific).
    /// </summary>
    public class PGN
    {
        public uint uiPGN;

        /// <summary>
        /// The PDU format, bits 8..15.
        /// </summary>
        public byte PDUFormat
        {
            get { return (byte)((uiPGN >> 8) & 0xFF); }
        }

        /// <summary>
        /// The PDU specific byte, bits 0..7: the destination address of a peer-to-peer group.
        /// </summary>
        public byte PDUSpecific
        {
            get { return (byte)(uiPGN & 0xFF); }
        }
    }
}
