/*
 * Declares the plain value types the CAN bus device editor shares: enums for device kinds, node
 * supervision and the NMT, SDO and PDO service commands, plus three structs for heartbeat and
 * node-guarding settings. None of them has logic, and the enums without explicit values number
 * their members from zero in declaration order.
 */
namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    #region Enums

    public enum CANopenDeviceType
    {
        NONE,
        CANBUS,
        CANOPEN_MANAGER,               
        CANOPEN_REMOTEDEVICE,          
        CANOPENSAFETY_REMOTEDEVICE,          
        CAN_MODULE,                         
    }

    public enum SupervisingMechanism
    {
        /// <summary>
        /// The values are fixed explicitly at 0 to 3, so a stored integer casts back with NONE as 0
        /// and NODEGUARDING as 3.
        /// </summary>
        NONE = 0,

        AUTO = 1,

        HEARTBEAT = 2,

        NODEGUARDING = 3,
		
    }

    public enum CANOpenServices : byte
    {
        CANopenNMT,
        CANopenEmergency,
        CANopenSDO,
        CANopenPDO,
    }

    public enum CANopenNMTTypes : byte
    {
        STARTNODE,
        STOPNODE,
        ENTERPREOPERATIONAL,
        RESETNODE,
        RESETCOMMUNICATION
    }

    public enum CANopenSDOCommands : byte
    {
        SDOREAD,
        SDOWRITE,
        SDOABORT,
        SDOERROR,
        SDOREADRESPONSE,
        SDOWRITERESPONSE,
        SDOABORTRESPONSE
    }

    public enum CANopenPDOCommands
    {
        PDOREAD,
        PDOWRITE,
        PDOREADRESPONSE,	
        PDOWRITERESPONSE,
    }
    #endregion

    #region Structs

	public struct HeartbeatProducingParameter
	{
		public uint			uiNodeID;
		public uint			uiProducerTime;
    }

    public struct HeartbeatConsumingParameter
    {
        public uint uiNodeID;
        public uint uiConsumingTime;
    }
	
	public struct NodeguardingParameter
	{
		public uint			uiGuardTime;
		public byte			byLifeTimeFactor;
    }

    #endregion
}
