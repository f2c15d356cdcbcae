using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// This class loads configuration items from 3s.ini to adjust
    /// the behaviour of the CANopen editors to customer needs
    /// </summary>
    public class CANopenCustomization
    {
        public const string DEVICEEDITORCANBUSSECTION = "DeviceEditorCANbus";
        public const string AUTOKEEPCONFIGURATION = "AutoKeepConfigurationOnUpdate";
        public const string SUPRESSMESSAGESONUPDATE = "SupressUpdateDeviceMessages";       
        public const string PROFILEBASEDAUTOPDOMAPPING = "ProfileBasedAutoPDOMapping";
        public const string SYNCCYCLETIMECHECK = "SyncCycleTimeCheck";

        /// <summary>
        /// Returns true when the key is absent, unreadable or not a bool, so profile based
        /// automatic PDO mapping stays on unless it is explicitly disabled.
        /// </summary>
        public static bool ProfileBasedAutoPDOMapping
        {
            get
            {
                bool isProfileBased = true;
                object oPDOProfileBased = GetCustomizationValue(PROFILEBASEDAUTOPDOMAPPING);
                if ((oPDOProfileBased != null) && (oPDOProfileBased is bool))
                {
                    isProfileBased = (bool)oPDOProfileBased;
                }
                return isProfileBased;
            }
        }
        
        /// <summary>
        /// Boolean identifying if a check of the sync cycle time for sync devices shall be performed.
        /// </summary>
        public static bool SyncCycleTimeCheck
        {
            get
            {
                // Defaults to true, so the check only stops when the setting is present as a bool
                // false.
                bool docheck = true;
                object oDoCheck = GetCustomizationValue(SYNCCYCLETIMECHECK);
                if ((oDoCheck != null) && (oDoCheck is bool))
                {
                    docheck = (bool)oDoCheck;
                }
                return docheck;
            }
        }

        /// <summary>
        /// Boolean indicating if the configuration shall be kept by update (true) or discarded (false)
        /// </summary>
        public static bool AutoKeepConfigurationOnUpdate
        {
            get
            {                
                /*
                 * To prevent compatibility issues we decided to keep the configuration
                 * during an ESI-Update if possible.
                 * To discard the configuration, a customization must be set to 'false'.
                 */
                object oKeepConfig = GetCustomizationValue(AUTOKEEPCONFIGURATION);
                // A missing value or one of any other type than bool counts as true, so only an
                // explicit false discards the configuration.
                return ((oKeepConfig != null) && (oKeepConfig is bool)) ? (bool)oKeepConfig : true;
            }
        }

        /// <summary>
        /// Boolean identifying if messages shall be displayed when a device is updated
        /// Setting this value from outside the editor makes only sense if you call the
        /// UpdateDeviceCommand directly. If you want to supress messages dialogs through
        /// the devicewizard, you have to set the FlagUpdateDeviceMessage flag
        /// in the member data of the device object.
        /// </summary>
        public static bool SupressMessagesOnUpdate
        {
            get
            {
                object oShow = GetCustomizationValue(SUPRESSMESSAGESONUPDATE);
                // Unlike the other settings this defaults to false, so messages are shown unless
                // the setting is present as a bool true.
                return ((oShow != null) && (oShow is bool)) ? (bool)oShow : false;
            }
        }

        /// <summary>
        /// retrieves the value for a given key and section from the 3s.ini
        /// reads the value from the memmory
        /// </summary>
        /// <param name="stKey">key to search for</param>
        /// <returns>customization value</returns>
        internal static object GetCustomizationValue(string stKey)
        {
            object oValue;
            // Any exception from the customization store is swallowed and reported as null, which
            // every caller treats as "use the default".
            try
            {
                // HasValue is checked first so that an absent key gives null rather than whatever
                // GetValue returns for a missing entry.
                if (APEnvironment.Engine.OEMCustomization.HasValue(DEVICEEDITORCANBUSSECTION, stKey))
                {
                    oValue = APEnvironment.Engine.OEMCustomization.GetValue(DEVICEEDITORCANBUSSECTION, stKey);
                    return oValue;
                }
            }
            catch { }
            return null;
        }
    }
}
