namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// hosts the ids of all commands that exist in the server code of this editor
    /// </summary>
    internal abstract class CommandGroup
    {
        /// <summary>
        /// CommandGroup ID for settings
        /// </summary>
        public const ushort SETTINGS = 0x0006;
		/// <summary>
		/// CommandGroup ID for replay command of settings
		/// </summary>
        public const ushort SETTINGSREPLAY = 134;

		/// <summary>
		/// CommandGroup ID for commands to the codemeter server
		/// </summary>
        public const ushort CMPCODEMETER = 29;
		/// <summary>
		/// CommandGroup ID for replay command of commands to the codemeter server
		/// </summary>
        public const ushort CMPCODEMETERREPLAY = 157;      
    };

    /// <summary>
    /// Command ids within the SETTINGS group; they share number space only with that group.
    /// </summary>
    internal abstract class SettingsCommand
    {
        public const ushort SRV_GET_INT_VALUE = 1;
        public const ushort SRV_SET_INT_VALUE = 2;
        public const ushort SRV_GET_STRING_VALUE = 3;
        public const ushort SRV_SET_STRING_VALUE = 4;
        public const ushort SRV_REMOVE_KEY = 5;
    };

    /// <summary>
    /// Command ids within the CMPCODEMETER group, so 1 here does not collide with
    /// SRV_GET_INT_VALUE.
    /// </summary>
    internal abstract class CMPCodeMeterCommand
    {
        public const ushort SRV_READ_LIST_OF_DONGLES = 1;
        public const ushort SRV_READ_LICENSE_PER_DONGLE = 2;
		public const ushort SRV_READ_CREATE_CONTEXT_FILE = 3;
        public const ushort SRV_READ_ACTIVATE_UPDATED_CONTEXT_FILE = 4;

    };

    /// <summary>
    /// Tag ids are scoped to the reply of one command or to one complex tag, which is why several
    /// constants here share the value 1 or 2; read them only in the context of the matching
    /// command.
    /// </summary>
    internal abstract class CMPCodeMeterResultTags
    {
        /// <summary>
        /// tag for the number of licenses in the list of licenses
        /// </summary>
        public const ushort TAG_NUMBER_OF_LICENSES = 1;
        /// <summary>
        /// tag for the number of dongles in the list of dongles
        /// </summary>
        public const ushort TAG_NUMBER_OF_DONGLES = 1;
        /// <summary>
        /// tag for the handle to the dongle in the list of dongles
        /// </summary>
        public const ushort TAG_DONGLE_HANDLE = 1;
        /// <summary>
        /// tag for the dongle informantion string
        /// includes the firmcode, the serial number and the state of the dongle
        /// | shoud be used as delimiter
        /// | firmcode
        /// | serial number
        /// | times dongle was removed
        /// </summary>
        public const ushort TAG_DONGLE_INFO_STRING = 2;
        /// <summary>
        /// tag for the software name as it is stored in the license 
        /// </summary>
        public const ushort TAG_LICENSE_NAME = 1;
        /// <summary>
        /// tag for the company name as it is stored in the license 
        /// </summary>
        public const ushort TAG_LICENSE_COMPANY = 2;
        /// <summary>
        /// tag for the firmcode as it is stored in the license 
        /// </summary>
        public const ushort TAG_LICENSE_FIRMCODE = 3;
        /// <summary>
        /// tag for the product code as it is stored in the license 
        /// </summary>
        public const ushort TAG_LICENSE_PRODUCTCODE = 4;
        /// <summary>
        /// tag for the feature map as it is stored in the license 
        /// </summary>
        public const ushort TAG_LICENSE_FEATUREMAP = 5;
        /// <summary>
        /// tag for the license state
        /// </summary>
        public const ushort TAG_LICENSE_STATE = 6;
        /// <summary>
        /// tag for the activation url as it is stored in the license 
        /// </summary>
        public const ushort TAG_LICENSE_ACTIVATION_URL = 7;
        /// <summary>
        /// tag for the license description as it is stored in the license 
        /// </summary>
        public const ushort TAG_LICENSE_DESCRIPTION = 8;
		/// <summary>
        /// tag for the context file name
        /// The value of this tag equals the handle of the context file.
        /// </summary>
        public const ushort TAG_CONTEXT_FILE_NAME = 1;
        /// <summary>
        /// Tags in the reply to SRV_READ_ACTIVATE_UPDATED_CONTEXT_FILE.
        /// </summary>
        public const ushort TAG_UPDATE_RTS_ERRORCODE = 1;
        public const ushort TAG_UPDATE_CM_ERRORCODE = 2;
        public const ushort TAG_UPDATE_CM_ERRORTEXT = 3;
        /// <summary>
        /// Highest tag number inside one license entry, TAG_LICENSE_NAME through
        /// TAG_LICENSE_DESCRIPTION, 1 to 8.
        /// </summary>
        public const ushort MAX_TAGS_LICENSE = 8;
        /// <summary>
        /// Highest tag number inside one dongle entry, handle and info string, 1 to 2.
        /// </summary>
        public const ushort MAX_TAGS_DONGLE = 2;

    };
    #region Complex Tags

    /// <summary>
    /// collects complex tags which occur in this editor
    /// </summary>
    internal abstract class CMPComplexTags
    {
        /// <summary>
        /// Both share 129 because each is used only in the reply of its own command, dongle list or
        /// licence read.
        /// </summary>
        public const ushort CT_DONGLE = 129;
        public const ushort CT_LICENSE = 129;
    };

    /// <summary>
    /// hosts the ids of all complex tags used in the settings functionality
    /// </summary>
    internal abstract class ComplexTag
    {
        /// <summary>
        /// Each request complex tag is 129 and each response tag is 1; the command id, not the tag,
        /// tells the operations apart.
        /// </summary>
        public const ushort TAG_GET_INT_VALUE = 129;
        public const ushort TAG_GET_INT_RESPONSE = 1;
        public const ushort TAG_SET_INT_VALUE = 129;
        public const ushort TAG_SET_INT_RESPONSE = 1;
        public const ushort TAG_GET_STRING_VALUE = 129;
        public const ushort TAG_GET_STRING_RESPONSE = 1;
        public const ushort TAG_SET_STRING_VALUE = 129;
        public const ushort TAG_SET_STRING_RESPONSE = 1;
        public const ushort TAG_REMOVE_KEY = 129;
        public const ushort TAG_REMOVE_KEY_RESPONSE = 1;
    };
    /// <summary>
    /// hosts the ids of all data tags used in the settings functionaliy
    /// </summary>
    internal abstract class DataTag
    {
        /// <summary>
        /// Data tags nested inside the complex tags above; they start at 16 to stay clear of the
        /// response tag 1.
        /// </summary>
        public const ushort TAG_COMPONENT = 16;
        public const ushort TAG_KEY = 17;
        public const ushort TAG_INT_VALUE = 18;
        public const ushort TAG_STRING_VALUE = 19;
        
    };
    /// <summary>
    /// The first three tags belong to the licence read request and the last two to the activate
    /// request, so the values repeat by command.
    /// </summary>
    internal abstract class CMPCodeMeterDataTag
    {
        public const ushort TAG_DONGLE_HANDLE = 1;
        public const ushort TAG_NUMBER_OF_FIRMCODES = 2;
        public const ushort TAG_FIRMCODE = 3;
        public const ushort TAG_FILE_NAME = 1;
        public const ushort TAG_DONGLE_HANDLE_ACTIVATE = 2;

    };

    #endregion

    #region Error Codes

    /// <summary>
    /// collects the error codes used in this editor
    /// </summary>
    internal abstract class ErrorCode
    {
        /// <summary>
        /// Error codes use ushort values; 0x0007 to 0x0009 are not defined here, so an unknown
        /// value must not be assumed to map to an entry.
        /// </summary>
        public const ushort ERR_OK = 0x0000;
        public const ushort ERR_FAILED = 0x0001;
        public const ushort ERR_PARAMETER = 0x0002;
        public const ushort ERR_NOTINITIALIZED = 0x0003;
        public const ushort ERR_VERSION = 0x0004;
        public const ushort ERR_TIMEOUT = 0x0005;
        public const ushort ERR_NOBUFFER = 0x0006;
        public const ushort ERR_PENDING = 0x000A;
        public const ushort ERR_NUMPENDING = 0x000B;
        public const ushort ERR_NOTIMPLEMENTED = 0x000C;
        public const ushort ERR_INVALIDID = 0x000D;
        public const ushort ERR_OVERFLOW = 0x000E;
        public const ushort ERR_BUFFERSIZE = 0x000F;
        public const ushort ERR_NO_OBJECT = 0x0010;
        public const ushort ERR_NOMEMORY = 0x0011;
        public const ushort ERR_DUPLICATE = 0x0012;
        public const ushort ERR_MEMORY_OVERWRITE = 0x0013;
        public const ushort ERR_INVALID_HANDLE = 0x0014;
        public const ushort ERR_END_OF_OBJECT = 0x0015;
        public const ushort ERR_NO_CHANGE = 0x0016;

        /// <summary>
        /// Codes at 0x300 and above cover protocol layer 7 failures such as an unknown command
        /// group or command.
        /// </summary>
        public const ushort ERR_L7_TAG_MISSING = 0x300;
        public const ushort ERR_L7_UNKNOWNCMDGROUP = 0x301;
        public const ushort ERR_L7_UNKNOWNCMD = 0x302;
        /// <summary>
        /// Catch-all value far above the other codes.
        /// </summary>
        public const ushort ERR_GENERIC = 0xFF7F;
    };
    #endregion
}
