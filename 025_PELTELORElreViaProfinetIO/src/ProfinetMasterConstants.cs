/*
 * Gathers integer ids as named static fields. The class is abstract and its constructor is
 * protected, so its values are used through the statics or by subclassing.
 */
namespace PELTELOR.ElreVia.ProfinetIO {
    public abstract class ProfinetMasterConstants {

        protected ProfinetMasterConstants() {}

        /// <summary>
        /// The fields are static readonly rather than const, so callers read the values at run time
        /// instead of compiling copies into their own code.
        /// </summary>
        public static readonly int SupportedIOXS = 17;
        public static readonly int PARAMETERSYSTEMFLAGS = 64; //System_Flags;
        public static readonly int PARAMETERIPFLAGS = 65; //IP_Flags
        public static readonly int ScanModuleIdentNrSupported = 66;
        public static readonly int OnlineServiceVersion = 67;
        public static readonly int CreateSwappingInfo = 68;
        public static readonly int PARAMETERVENDORID = 128;
        public static readonly int PARAMETERDEVICEID = 129;
        public static readonly int PARAMETERSTATIONNAME = 130;
        public static readonly int PARAMETERIPADDRESS = 256; // IP_Addr
        public static readonly int PARAMETERNETMASK = 257; // SubnetMask
        public static readonly int PARAMETERGATEWAY = 258; // Gateway
        public static readonly int PARAMETERWATCHDOG = 512; // WatchdogFactor
        /// <summary>
        /// Ids 384 to 387 lie between the 256 group and 512, so the field order does not follow
        /// numeric order.
        /// </summary>
        public static readonly int PARAMETERFIRSTIPADDRESS = 384; 
        public static readonly int PARAMETERLASTIPADDRESS = 385;
        public static readonly int PARAMETERDEFAULTNETMASK = 386;
        public static readonly int PARAMETERDEFAULTGATEWAY = 387;
        public static readonly int SLAVE_FB = 262145;
    }
}
