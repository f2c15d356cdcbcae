/*
 * Each text property passes its own name to Get, which reads the string through one
 * ResourceManager built on first use for the resources named after the Strings type's full name.
 * The culture used is whatever Culture holds when a property is read.
 */
namespace Protocols
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The texts of the protocols plug-in, from the Strings resources of this assembly.
    /// </summary>
    internal class Strings
    {
        private static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // The manager is built once and kept, so every later lookup reuses it.
                if (s_resourceManager == null)
                {
                    s_resourceManager = new ResourceManager(typeof(Strings).FullName, typeof(Strings).Assembly);
                }

                return s_resourceManager;
            }
        }

        /// <summary>
        /// Null until a caller sets it; ResourceManager.GetString then uses the current UI culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        internal static string DeviceCategory_Iec104 { get { return Get("DeviceCategory_Iec104"); } }

        internal static string DeviceCategory_Iec104Ethernet { get { return Get("DeviceCategory_Iec104Ethernet"); } }

        internal static string DeviceCategory_Iec104EthernetClient { get { return Get("DeviceCategory_Iec104EthernetClient"); } }

        internal static string DeviceCategory_Iec104EthernetServer { get { return Get("DeviceCategory_Iec104EthernetServer"); } }

        internal static string PortListen_PortAlreadyUsed { get { return Get("PortListen_PortAlreadyUsed"); } }

        internal static string PreventModification_CannotBeDeleted { get { return Get("PreventModification_CannotBeDeleted"); } }

        internal static string PreventModification_CannotBeModified { get { return Get("PreventModification_CannotBeModified"); } }

        internal static string PreventModification_CannotBeRenamed { get { return Get("PreventModification_CannotBeRenamed"); } }

        /// <summary>
        /// Returns null when no resource of that name is found in the culture or its fallbacks.
        /// </summary>
        private static string Get(string name)
        {
            return ResourceManager.GetString(name, Culture);
        }
    }
}
