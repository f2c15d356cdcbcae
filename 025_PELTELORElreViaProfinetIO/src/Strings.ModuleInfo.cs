/*
 * Reads the localized texts of the module information page from the resource manager for the
 * current Culture, each property using a key equal to its own name. ResourceManager.GetString
 * returns null when a key is missing, so a missing resource gives a null label or column header.
 */
namespace PELTELOR.ElreVia.ProfinetIO
{
    /// <summary>The texts of the module information page (<see cref="PNIOModuleInfoControl"/>).</summary>
    internal partial class Strings
    {
        /// <summary>
        /// The tab title returned by PNIOModuleInfoControl.PageName.
        /// </summary>
        internal static string ModuleInfo_PageName
        {
            get { return ResourceManager.GetString("ModuleInfo_PageName", Culture); }
        }

        /// <summary>
        /// Header texts of the property and value columns.
        /// </summary>
        internal static string ModuleInfo_Property
        {
            get { return ResourceManager.GetString("ModuleInfo_Property", Culture); }
        }

        internal static string ModuleInfo_Value
        {
            get { return ResourceManager.GetString("ModuleInfo_Value", Culture); }
        }

        /// <summary>
        /// Row labels; a label appears only when its row has a value.
        /// </summary>
        internal static string ModuleInfo_SlotNumber
        {
            get { return ResourceManager.GetString("ModuleInfo_SlotNumber", Culture); }
        }

        internal static string ModuleInfo_IdentNumber
        {
            get { return ResourceManager.GetString("ModuleInfo_IdentNumber", Culture); }
        }

        internal static string ModuleInfo_Name
        {
            get { return ResourceManager.GetString("ModuleInfo_Name", Culture); }
        }

        internal static string ModuleInfo_OrderNumber
        {
            get { return ResourceManager.GetString("ModuleInfo_OrderNumber", Culture); }
        }

        internal static string ModuleInfo_HardwareRelease
        {
            get { return ResourceManager.GetString("ModuleInfo_HardwareRelease", Culture); }
        }

        internal static string ModuleInfo_SoftwareRelease
        {
            get { return ResourceManager.GetString("ModuleInfo_SoftwareRelease", Culture); }
        }

        internal static string ModuleInfo_InfoText
        {
            get { return ResourceManager.GetString("ModuleInfo_InfoText", Culture); }
        }
    }
}
