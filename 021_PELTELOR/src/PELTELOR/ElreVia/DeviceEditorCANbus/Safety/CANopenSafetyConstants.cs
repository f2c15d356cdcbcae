namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
    /// <summary>
    /// This class provides all constants for the safety extension of CANopen
    /// </summary>
    public abstract class CANopenSafetyConstants
    {
        ///<summary>
        /// Namespace for all self defined datatypes
        /// </summary>
        public const string DATATYPE_NAMESPACE = "localTypes";
        /// <summary>
        /// STRUCT-Config names for initialisation of SRDOs
        /// </summary>
        /// <remarks>See CANopen Safety specification for configurations</remarks>
        public const string SRDO_CONFIG_COBID1 = "COBID1";
        /// <summary>
        /// Field names of the SRDO communication struct in the configuration. They must match the
        /// members of the type named by SRDO_CONFIG_TYPE.
        /// </summary>
        public const string SRDO_CONFIG_COBID2 = "COBID2";
        public const string SRDO_CONFIG_CRC = "CRC";
        public const string SRDO_CONFIG_CRCSUBINDEX = "CRCSubIndex";
        public const string SRDO_CONFIG_DIRECTION = "Direction";
        public const string SRDO_CONFIG_LENGTH = "Length";
        public const string SRDO_CONFIG_REFRESHTIME = "RefreshTime";
        public const string SRDO_CONFIG_SCT = "SCT";
        public const string SRDO_CONFIG_SRVT = "SRVT";
        /// <summary>
        /// Struct-Config items for additionally infos about SRDOs
        /// </summary>
        public const string SRDO_CONFIG_TYPE = DATATYPE_NAMESPACE + ":" + "Struct_SRDOCommunicationParameter";
        /// <summary>
        /// Field names of the info struct named by SRDO_INFO_TYPE.
        /// </summary>
        public const string SRDO_INFO_COBID1FORMULA = "COBID1Formula";
        public const string SRDO_INFO_IGNOREMISMATCH = "IgnoreCRCMismatch";
        /// <summary>
        /// Composes to "localTypes:Struct_SRDOInfo".
        /// </summary>
        public const string SRDO_INFO_TYPE = DATATYPE_NAMESPACE + ":" + "Struct_SRDOInfo";
        /// <summary>
        /// ID-Constant for complete configuration of SRDOs
        /// </summary>
        public const long WRITE_COMPLETE_SRDO_CONFIG_PARAMID = 0x00;
        /// <summary>
        /// ID-Constant for statistic parameter
        /// </summary>
        public const long SRDO_COUNT_PARAMETER = 0x01;
    }
}
