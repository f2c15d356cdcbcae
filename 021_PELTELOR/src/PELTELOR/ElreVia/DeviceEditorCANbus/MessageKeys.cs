/*
 * Holds the string keys that the CANbus editor uses to look up its messages. Each key is a public
 * static field whose value matches the field's name, except UpdgradeStorageFormat, whose value is
 * spelled "UpgradeStorageFormat".
 */
namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public class MessageKeys
    {
        public MessageKeys() { }

        /// <summary>
        /// These fields are not readonly, so any code can reassign them at run time and change
        /// which message is looked up.
        /// </summary>
        public static string UnknownConfigVersion = "UnknownConfigVersion";
        public static string UpdgradeStorageFormat = "UpgradeStorageFormat";
        public static string DowngradeWarning3500 = "DowngradeWarning3500";
        public static string Error_AddingDeviceToRepository = "Error_AddingDeviceToRepository";
        public static string Error_Plugin_Missing = "Error_Plugin_Missing";
        public static string Error_Unkown_service = "Error_Unkown_service";
        public static string Error_NoLicense = "Error_NoLicense";
        public static string Error_FDT_Busy = "Error_FDT_Busy";
        public static string Error_FDT_Blocked = "Error_FDT_Blocked";
        public static string EDSFileNotFound = "EDSFileNotFound";
        public static string No_Gateway = "No_Gateway";
        public static string ErrorReadingParams = "ErrorReadingParams";
        public static string UpdateQueryKeepSettings = "UpdateQueryKeepSettings";
        public static string UpdateQueryDifferentIDs = "UpdateQueryDifferentIDs";
    }
}
