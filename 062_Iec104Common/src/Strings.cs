/*
 * Each property looks up the key written in its own Get call, through one ResourceManager created
 * on first use and then reused; the string itself is fetched anew on every read, in Culture.
 */
namespace Iec104.Common
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The texts of the IEC 104 common library, from the Strings resources of this assembly.
    /// </summary>
    internal class Strings
    {
        private static ResourceManager s_resourceManager;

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

        /// <summary>
        /// Null means the current UI culture of the calling thread.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// A key absent from the resources gives null here rather than an exception.
        /// </summary>
        internal static string DataLinkTimeOutsVerifier_MustBeGreaterFullMessage { get { return Get("DataLinkTimeOutsVerifier_MustBeGreaterFullMessage"); } }

        internal static string DbpVerifier_FullMessage { get { return Get("DbpVerifier_FullMessage"); } }

        internal static string DbpVerifier_ShortMessage { get { return Get("DbpVerifier_ShortMessage"); } }

        internal static string Iec104TypeVerifier_FullMessage { get { return Get("Iec104TypeVerifier_FullMessage"); } }

        internal static string Iec104TypeVerifier_ShortMessage { get { return Get("Iec104TypeVerifier_ShortMessage"); } }

        /// <summary>
        /// The literal is what is looked up, not the property's name, so a property may be renamed
        /// but its literal must match the resource key as spelled.
        /// </summary>
        private static string Get(string name)
        {
            return ResourceManager.GetString(name, Culture);
        }
    }
}
