/*
 * Every property hands its literal key to Get, which reads it through a ResourceManager created on
 * the first call and then reused; only the manager is cached, so each read follows Culture as it
 * is at that moment.
 */
namespace Iec104.Server
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The texts of the IEC 104 server plug-in, from the Strings resources of this assembly.
    /// </summary>
    internal class Strings
    {
        private static ResourceManager s_resourceManager;

        /// <summary>
        /// The base name is this class's full name, so the embedded resources must carry that name;
        /// otherwise the first lookup throws.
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

        /// <summary>
        /// When null, GetString uses the current UI culture of the calling thread.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// These keys come in Full and Short pairs, each looked up on its own; a key missing from
        /// the resources gives null, not an exception.
        /// </summary>
        internal static string CounterVerifier_Iec104TypeFullMesssage { get { return Get("CounterVerifier_Iec104TypeFullMesssage"); } }

        internal static string CounterVerifier_Iec104TypeShortMesssage { get { return Get("CounterVerifier_Iec104TypeShortMesssage"); } }

        internal static string CounterVerifier_IsRequiredFullMesssage { get { return Get("CounterVerifier_IsRequiredFullMesssage"); } }

        internal static string CounterVerifier_IsRequiredShortMesssage { get { return Get("CounterVerifier_IsRequiredShortMesssage"); } }

        internal static string CounterVerifier_SizeFullMesssage { get { return Get("CounterVerifier_SizeFullMesssage"); } }

        internal static string CounterVerifier_SizeShortMesssage { get { return Get("CounterVerifier_SizeShortMesssage"); } }

        internal static string CounterVerifier_TypeFullMesssage { get { return Get("CounterVerifier_TypeFullMesssage"); } }

        internal static string CounterVerifier_TypeShortMesssage { get { return Get("CounterVerifier_TypeShortMesssage"); } }

        internal static string DeadBandTypeVerifier_MustBeDisabledFullMessage { get { return Get("DeadBandTypeVerifier_MustBeDisabledFullMessage"); } }

        internal static string DeadBandTypeVerifier_MustBeDisabledShortMessage { get { return Get("DeadBandTypeVerifier_MustBeDisabledShortMessage"); } }

        internal static string DeadBandVerifier_Iec104TypeFullMesssage { get { return Get("DeadBandVerifier_Iec104TypeFullMesssage"); } }

        internal static string DeadBandVerifier_Iec104TypeShortMesssage { get { return Get("DeadBandVerifier_Iec104TypeShortMesssage"); } }

        internal static string DeadBandVerifier_SizeFullMesssage { get { return Get("DeadBandVerifier_SizeFullMesssage"); } }

        internal static string DeadBandVerifier_SizeShortMesssage { get { return Get("DeadBandVerifier_SizeShortMesssage"); } }

        internal static string DeadBandVerifier_TypeFullMesssage { get { return Get("DeadBandVerifier_TypeFullMesssage"); } }

        internal static string DeadBandVerifier_TypeShortMesssage { get { return Get("DeadBandVerifier_TypeShortMesssage"); } }

        internal static string EthernetHelper_InvalidIp_FullMessage { get { return Get("EthernetHelper_InvalidIp_FullMessage"); } }

        /// <summary>
        /// One key per dead band type, and below one per select-required choice, each fetched by
        /// its own literal at every read.
        /// </summary>
        internal static string Iec104DeadBandType_Absolute { get { return Get("Iec104DeadBandType_Absolute"); } }

        internal static string Iec104DeadBandType_Disabled { get { return Get("Iec104DeadBandType_Disabled"); } }

        internal static string Iec104DeadBandType_Integrated { get { return Get("Iec104DeadBandType_Integrated"); } }

        internal static string Iec104SelectRequired_False { get { return Get("Iec104SelectRequired_False"); } }

        internal static string Iec104SelectRequired_True { get { return Get("Iec104SelectRequired_True"); } }

        internal static string Iec104ServerGeneral_GeneralParameters { get { return Get("Iec104ServerGeneral_GeneralParameters"); } }

        /// <summary>
        /// Same names as in the client's Strings, but read from this assembly's resources, so the
        /// two texts can differ.
        /// </summary>
        internal static string Iec104ServerMapping_Range { get { return Get("Iec104ServerMapping_Range"); } }

        internal static string Iec104ServerMapping_Size { get { return Get("Iec104ServerMapping_Size"); } }

        internal static string LongPulseVerifier_FullMessage { get { return Get("LongPulseVerifier_FullMessage"); } }

        internal static string MappingProvider_ObjectTypeName { get { return Get("MappingProvider_ObjectTypeName"); } }

        /// <summary>
        /// The literal key, not the property name, is what is looked up, so a property may be
        /// renamed freely but its literal must still match the resource key letter for letter.
        /// </summary>
        private static string Get(string name)
        {
            return ResourceManager.GetString(name, Culture);
        }
    }
}
