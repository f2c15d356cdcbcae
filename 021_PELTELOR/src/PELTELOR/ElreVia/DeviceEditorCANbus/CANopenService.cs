/*
 * Plain data holders, one per CANopen service: NMT, emergency subscription, emergency read, SDO
 * and PDO. Each has a byServiceType field that its initializer sets to 1 for both emergency
 * classes, 2 for SDO and 3 for PDO. The NMT class's field stays 0 unless assigned.
 */
namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public class CANopenNMTService
    {
        public byte byServiceType;
        public byte byNodeId;
        public CANopenNMTTypes nmtType;
    }

    public class CANopenEmergencySubscribeService
    {
        public byte byServiceType = 1;
        public byte byNodeId;
        public ushort uiEmcyCANId;
    }

    public class CANopenEmergencyReadService
    {
        public byte byServiceType = 1;
        public byte byNodeId;
        // CAN ID from Emergency Not included
        public ushort uiEmergencyErrorCode;
        public byte byErrorRegister;
        /// <summary>
        /// Each instance starts with five zero bytes.
        /// </summary>
        public byte[] abyManufacturerSpecificErrorCode = new byte[5];
    }

    public class CANopenSDOService
    {
        public byte byServiceType = 2;
        public byte byNodeId;
        public ushort uiSdoTransmitId;
        public ushort uiSdoReceiveId;
        public CANopenSDOCommands sdoCommand;
        public ushort uiIndex;
        public byte bySubIndex;
        public ushort uiCompleteDataSize;
        public ushort uiPacketOffset;
        public byte byPacketSize;
        /// <summary>
        /// This field has no initializer, so it stays null until a caller assigns it, unlike the
        /// PDO payload.
        /// </summary>
        public byte[] byData;
    }

    public class CANopenPDOService
    {
        public byte byServiceType = 3;
        public byte byNodeId;
        public ushort uiPdoId;
        public CANopenPDOCommands pdoCommand;
        /// <summary>
        /// Each instance starts with eight zero bytes.
        /// </summary>
        public byte[] byData = new byte[8];
    }

}
