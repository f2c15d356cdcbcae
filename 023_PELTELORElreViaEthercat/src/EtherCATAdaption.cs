using System;
using PELTELOR.ElreVia.DeviceEditorEthercat;

namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>
    /// Static accessors for vendor customization switches in the ETHERCAT section; every switch
    /// falls back to a fixed default when the key is absent or holds a value of the wrong type.
    /// </summary>
    public class EtherCATAdaption
    {
        /// <summary>
        /// Section name shared by every key below; changing it makes all lookups miss and every
        /// switch fall back to its default.
        /// </summary>
        private const string ETHERCATSECTION = "ETHERCAT";
        private const string MESSAGESPERTASKVISIBLE = "MessagePerTaskVisible";
        /// <summary>
        /// Gets if the column MessagePerTask is visible on the Master/Task Mapping Tab.
        /// </summary>
        public static Boolean MessagePerTaskVisible
        {

            get
            {
                // Only a Boolean value counts; a missing key, a failed lookup or a value of any
                // other type yields the default true.
                Object obj = GetCustomizationValue(MESSAGESPERTASKVISIBLE);
                if (obj is Boolean)
                    return (Boolean)obj;
                return true;
            }
        }

        private const string AUTORESTARTSLAVESVISIBLE = "AutoRestartSlavesVisible";
        /// <summary>
        /// Gets if the column AutoRestartSlaves is visible on the Master/Task Mapping Tab.
        /// </summary>
        public static Boolean AutoRestartSlavesVisible
        {
            get
            {
                Object obj = GetCustomizationValue(AUTORESTARTSLAVESVISIBLE);
                if (obj is Boolean)
                    return (Boolean)obj;
                return true;
            }
        }

        private const string SLAVEOPTIONALVISIBLE = "SlaveOptionalVisible";
        /// <summary>
        /// Gets if the documentation column tag is visible on the general Tab of the slave.
        /// </summary>
        public static Boolean SlaveOptionalVisible
        {
            get
            {
                Object obj = GetCustomizationValue(SLAVEOPTIONALVISIBLE);
                if (obj is Boolean)
                    return (Boolean)obj;
                return true;
            }
        }

        private const string SLAVESTARTUPCHECKINGVISIBLE = "SlaveStartupCheckingVisible";
        /// <summary>
        /// Gets if the column StartupChecking is visible on the Startup Tab.
        /// </summary>
        public static Boolean SlaveStartupCheckingVisible
        {
            get
            {
                Object obj = GetCustomizationValue(SLAVESTARTUPCHECKINGVISIBLE);
                if (obj is Boolean)
                    return (Boolean)obj;
                return true;
            }
        }

        private const string SLAVEDCCYCLICCONTROLVISIBLE = "SlaveDCCyclicControlVisible";
        /// <summary>
        /// Gets if the column DC cyclic frame control is visible on the Startup Tab.
        /// </summary>
        public static Boolean SlaveDCCyclicControlVisible
        {
            get
            {
                Object obj = GetCustomizationValue(SLAVEDCCYCLICCONTROLVISIBLE);
                if (obj is Boolean)
                    return (Boolean)obj;
                return true;
            }
        }

        private const string SLAVESHOWONLINEMODE = "SlaveShowOnlineMode";
        /// <summary>
        /// Gets if the Slave DropDown has a Tab Online/Offline
        /// </summary>
        public static Boolean SlaveShowOnlineMode
        {
            get
            {
                Object obj = GetCustomizationValue(SLAVESHOWONLINEMODE);
                if (obj is Boolean)
                    return (Boolean)obj;
                return true;
            }
        }
        private const string SLAVESTARTUPPARAMETERSLOGICVISIBLE = "SlaveStartupParametersLogicVisible";
        /// <summary>
        /// Gets if the Startup Parameter Group is visible
        /// </summary>
        public static Boolean SlaveStartupParametersLogicVisible
        {
            get
            {
                Object obj = GetCustomizationValue(SLAVESTARTUPPARAMETERSLOGICVISIBLE);
                if (obj is Boolean)
                    return (Boolean)obj;
                return true;
            }
        }

        /// <summary>
        /// Unlike the visibility switches, the ENI fill-bit switch defaults to false when unset.
        /// </summary>
        private const string INCLUDEFILLBITSINENI = "IncludeFillBitsInENI";
        /// <summary>
        /// Gets wether fill bits shall be exported in an ENI file
        /// </summary>
        public static Boolean IncludeFillBitsInENI
        {
            get
            {
                Object obj = GetCustomizationValue(INCLUDEFILLBITSINENI);
                if (obj is Boolean)
                    return (Boolean)obj;
                return false;
            }
        }
        
        /// <summary>
        /// Defaults to false, so FMMU calculation runs unless a vendor sets this key to true.
        /// </summary>
        private const string SKIPFMMUCALCULATION = "SkipFMMUCalculation";
        /// <summary>
        /// Gets the flag indication, if the EtherCAT master configuration should 
        /// be executed with or without FMMU calculation by ElreVia. 
        /// </summary>
        public static Boolean SkipFMMUCalculation
        {
            get
            {
                Object obj = GetCustomizationValue(SKIPFMMUCALCULATION);
                if (obj is Boolean)
                    return (Boolean)obj;
                return false;
            }
        }        
        
        /// <summary>
        /// Holds a callback object rather than a flag; callers must handle null, which is returned
        /// when the key is unset or holds another type.
        /// </summary>
        private const string SUPPRESSCALLMODULARCHANGE = "SuppressCallModularChange";
        /// <summary>
        /// Gets the object with an interface with a callback method that is called before an modular EtherCAT device is 
        /// manipulated in editor pages. The callback can suppress the manipulation or show other messages.
        /// </summary>
        public static SuppressCallModularChange SuppressCallModularChange
        {
            get
            {
                Object obj = GetCustomizationValue(SUPPRESSCALLMODULARCHANGE);
                if (obj is SuppressCallModularChange)
                    return (SuppressCallModularChange)obj;
                return null;
            }
        }

		/// <summary>
		/// Defaults to false, so the cycle time checks stay on unless the key is set to true.
		/// </summary>
		private const string SKIPTASKCYCLETIMECHECKS = "SkipTaskCycleTimeChecks";
		/// <summary>
		/// Gets the flag indication, if the checks concerning slave and bus cycle times with 
		/// task intervals are switched off or on. Default value is ON
		/// </summary>
		public static Boolean SkipTaskCycleTimeChecks
		{
			get
			{
				Object obj = GetCustomizationValue(SKIPTASKCYCLETIMECHECKS);
				if (obj is Boolean)
					return (Boolean)obj;
				return false;
			}
		}


        /// <summary>
        /// Returns null when the key is missing or when reading the customization throws, so
        /// callers always see either the stored value or null.
        /// </summary>
        internal static Object GetCustomizationValue(String stKey)
        {
            try
            {
                // HasValue is checked first so that an unset key yields null rather than depending
                // on what GetValue returns for it.
                if (APEnvironment.Engine.OEMCustomization.HasValue(ETHERCATSECTION, stKey))
                    return APEnvironment.Engine.OEMCustomization.GetValue(ETHERCATSECTION, stKey);
            }
            catch { };
            return null;
        }
    }
}
