// Stand-in for the platform's safety application (declared from what its callers use): the codes
// of the safety terminal's CoE interface. Values are those the calling code implies (no error is 0;
// the management command byte is data byte 0; the version control word is status byte 58); the
// other members count on in the order they are declared here.

namespace PELTELOR.ElreVia.Core
{
    public class SafetyApplication
    {
        public enum EL6900Indices : ushort
        {
            STATUS,
            MANAGEMENT,
            PASSWORD
        }

        public enum EL6900Management : byte
        {
            SFU_MAN_ERR,
            SFU_MAN_USER
        }

        public enum EL6900ManagementIndex : byte
        {
            SFU_MAN_LOG = 0,
            SFU_MAN_NAME
        }

        public enum EL6900StatusIndex : byte
        {
            SFU_STAT_LOG,
            SFU_STAT_REDUCE,
            SFU_STAT_USERVERSION,
            SFU_STAT_TIMESTAMP,
            SFU_STAT_VERSIONCNTL = 58
        }

        public enum SFU_CMD : byte
        {
            SFU_CMD_DESTROY_PROJECT,
            SFU_CMD_VERIFY_APP
        }

        public enum SFU_ERR_CODE : byte
        {
            SFU_ERR_NONE = 0,
            SFU_ERR_WRONGPWD,
            SFU_ERR_WRONGUSER,
            SFU_ERR_CRC,
            SFU_ERR_SERIALNUM,
            SFU_ERR_PWDPROT,
            SFU_ERR_ACCESS,
            SFU_ERR_VERSIONCNTL,
            SFU_ERR_OUTHWMAP,
            SFU_ERR_INCONGRPDATA,
            SFU_ERR_TEMPLATE,
            SFU_ERR_CONNECTION,
            SFU_ERR_ENABLE,
            SFU_ERR_INVALIDPARAM,
            SFU_ERR_PARAMINCONS
        }

        public enum SFU_ERR_PARAM : byte
        {
            SFU_ERR_PARAM_INPADDR,
            SFU_ERR_PARA_OUTPADDR,
            SFU_ERR_PARAM_LENGTH
        }
    }
}
