/*
 * Serves the DNP3 server plug-in's texts from this assembly's resources. The first read of
 * ResourceManager creates and keeps one manager. Each text property then passes its own name as
 * the resource key to Get, which looks the text up in Culture. Texts are looked up again on every
 * read, so a change of Culture takes effect at the next read.
 */
namespace Dnp3.Server
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The texts of the DNP3 server plug-in, from the Strings resources of this assembly.
    /// </summary>
    internal class Strings
    {
        /// <summary>
        /// Null until ResourceManager is first read; afterwards the same manager serves every
        /// lookup.
        /// </summary>
        private static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // The base name is the class's full name, "Dnp3.Server.Strings", so renaming the
                // class or moving it to another namespace changes which embedded resource is
                // searched.
                if (s_resourceManager == null)
                {
                    s_resourceManager = new ResourceManager(typeof(Strings).FullName, typeof(Strings).Assembly);
                }

                return s_resourceManager;
            }
        }

        /// <summary>
        /// Left null, the lookup in Get uses the current UI culture, as ResourceManager.GetString
        /// does for a null culture; a set value forces that culture and its fallbacks instead.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Each property's key string is its own name spelled exactly as written; the resource
        /// entry must carry the same key, or the property reads null.
        /// </summary>
        internal static string ConstantVerifier_FullMessage { get { return Get("ConstantVerifier_FullMessage"); } }

        internal static string ConstantVerifier_ShortMessage { get { return Get("ConstantVerifier_ShortMessage"); } }

        internal static string DbpVerifier_FullMessage { get { return Get("DbpVerifier_FullMessage"); } }

        internal static string DbpVerifier_ShortMessage { get { return Get("DbpVerifier_ShortMessage"); } }

        internal static string DeadBandTypeVerifier_CantBeIntegratedFullMessage { get { return Get("DeadBandTypeVerifier_CantBeIntegratedFullMessage"); } }

        internal static string DeadBandTypeVerifier_CantBeIntegratedShortMessage { get { return Get("DeadBandTypeVerifier_CantBeIntegratedShortMessage"); } }

        internal static string DeadBandTypeVerifier_MustBeDisabledFullMessage { get { return Get("DeadBandTypeVerifier_MustBeDisabledFullMessage"); } }

        internal static string DeadBandTypeVerifier_MustBeDisabledShortMessage { get { return Get("DeadBandTypeVerifier_MustBeDisabledShortMessage"); } }

        /// <summary>
        /// The key keeps the property's spelling character for character, as the other
        /// DeadBandVerifier keys do; changing it on one side only breaks the lookup.
        /// </summary>
        internal static string DeadBandVerifier_ArrayIndexesFullMesssage { get { return Get("DeadBandVerifier_ArrayIndexesFullMesssage"); } }

        internal static string DeadBandVerifier_ArrayIndexesShortMesssage { get { return Get("DeadBandVerifier_ArrayIndexesShortMesssage"); } }

        internal static string DeadBandVerifier_SizeFullMesssage { get { return Get("DeadBandVerifier_SizeFullMesssage"); } }

        internal static string DeadBandVerifier_SizeShortMesssage { get { return Get("DeadBandVerifier_SizeShortMesssage"); } }

        internal static string DeadBandVerifier_StaticGroupFullMesssage { get { return Get("DeadBandVerifier_StaticGroupFullMesssage"); } }

        internal static string DeadBandVerifier_StaticGroupShortMesssage { get { return Get("DeadBandVerifier_StaticGroupShortMesssage"); } }

        internal static string DeadBandVerifier_TypeFullMesssage { get { return Get("DeadBandVerifier_TypeFullMesssage"); } }

        internal static string DeadBandVerifier_TypeShortMesssage { get { return Get("DeadBandVerifier_TypeShortMesssage"); } }

        /// <summary>
        /// The dead band type and event class entries are display names for choices, not verifier
        /// messages with format items.
        /// </summary>
        internal static string Dnp3DeadBandType_Absolute { get { return Get("Dnp3DeadBandType_Absolute"); } }

        internal static string Dnp3DeadBandType_Disabled { get { return Get("Dnp3DeadBandType_Disabled"); } }

        internal static string Dnp3DeadBandType_Integrated { get { return Get("Dnp3DeadBandType_Integrated"); } }

        internal static string Dnp3EventClass_Class0 { get { return Get("Dnp3EventClass_Class0"); } }

        internal static string Dnp3EventClass_Class1 { get { return Get("Dnp3EventClass_Class1"); } }

        internal static string Dnp3EventClass_Class2 { get { return Get("Dnp3EventClass_Class2"); } }

        internal static string Dnp3EventClass_Class3 { get { return Get("Dnp3EventClass_Class3"); } }

        internal static string Dnp3EventClass_NoClass0 { get { return Get("Dnp3EventClass_NoClass0"); } }

        internal static string DnpServerGeneral_GeneralParameters { get { return Get("DnpServerGeneral_GeneralParameters"); } }

        internal static string DnpServerMapping_Range { get { return Get("DnpServerMapping_Range"); } }

        internal static string DnpServerMapping_Size { get { return Get("DnpServerMapping_Size"); } }

        internal static string EthernetHelper_InvalidIp_FullMessage { get { return Get("EthernetHelper_InvalidIp_FullMessage"); } }

        internal static string EventClassVerifier_InvalidEventGroupFullMessage { get { return Get("EventClassVerifier_InvalidEventGroupFullMessage"); } }

        internal static string EventClassVerifier_InvalidEventGroupShortMessage { get { return Get("EventClassVerifier_InvalidEventGroupShortMessage"); } }

        internal static string EventClassVerifier_NoClassToInputFullMessage { get { return Get("EventClassVerifier_NoClassToInputFullMessage"); } }

        internal static string EventClassVerifier_NoClassToInputShortMessage { get { return Get("EventClassVerifier_NoClassToInputShortMessage"); } }

        internal static string EventClassVerifier_NoEventGroupShortMessage { get { return Get("EventClassVerifier_NoEventGroupShortMessage"); } }

        internal static string EventObjectVerifier_FullMessage { get { return Get("EventObjectVerifier_FullMessage"); } }

        internal static string EventObjectVerifier_ShortMessage { get { return Get("EventObjectVerifier_ShortMessage"); } }

        internal static string FrozenVerifier_FullMessage { get { return Get("FrozenVerifier_FullMessage"); } }

        internal static string FrozenVerifier_ShortMessage { get { return Get("FrozenVerifier_ShortMessage"); } }

        internal static string StaticObjectVerifier_FullMessage { get { return Get("StaticObjectVerifier_FullMessage"); } }

        internal static string StaticObjectVerifier_ShortMessage { get { return Get("StaticObjectVerifier_ShortMessage"); } }

        /// <summary>
        /// Every text property funnels through here, so culture handling and the manager are shared
        /// by all of them.
        /// </summary>
        private static string Get(string name)
        {
            // GetString returns null when neither the culture nor its fallbacks hold the name, so
            // callers may receive null rather than an exception.
            return ResourceManager.GetString(name, Culture);
        }
    }
}
