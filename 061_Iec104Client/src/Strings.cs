/*
 * Each text property hands its literal key to Get, which asks the lazily created ResourceManager
 * for it in Culture, so a change of Culture shows at the next read.
 */
namespace Iec104.Client
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The texts of the IEC 104 client plug-in, from the Strings resources of this assembly.
    /// </summary>
    internal class Strings
    {
        private static ResourceManager s_resourceManager;

        /// <summary>
        /// Built once with this class's full name as base name; the resources must be embedded
        /// under that name, or the first lookup throws.
        /// </summary>
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (s_resourceManager == null)
                {
                    s_resourceManager = new ResourceManager(typeof(Strings).FullName, typeof(Strings).Assembly);
                }

                return s_resourceManager;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string ControlledStationDataLinkLayer_PageName { get { return Get("ControlledStationDataLinkLayer_PageName"); } }

        /// <summary>
        /// Read from this assembly's resources, apart from the server's property of the same name.
        /// </summary>
        internal static string Iec104ServerMapping_Range { get { return Get("Iec104ServerMapping_Range"); } }

        internal static string Iec104ServerMapping_Size { get { return Get("Iec104ServerMapping_Size"); } }

        internal static string SectorMapping_PageName { get { return Get("SectorMapping_PageName"); } }

        private static string Get(string name)
        {
            return ResourceManager.GetString(name, Culture);
        }
    }
}
