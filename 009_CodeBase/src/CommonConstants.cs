/*
 * Holds shared string constants: a global variable list name, a device identifier string, the
 * folder, task, program and variable list names used for generated IEC 61850 code, and a
 * command-line option name.
 */
namespace CodeBase
{
    public static class CommonConstants
    {
        // This value is also fixed inside Extended IOMapping plugin
        public const string IOMappingGvlName = "IOCONFIG_GLOBALS_MAPPING";

        public const string Iec61850ServerDeviceId = "160E 0001";

        public const string Iec61850Folder = "IEC61850 Generated POUs";
        public const string Iec61850TaskName = "IEC61850Task";
        public const string Iec61850ProgramName = "IEC61850_ServerPRG";
        public const string Iec61850GvlName = "IEC61850_Generated_GVL";

        public const string CMDLineOptionNoUI = "noUI";
    }
}
