/*
 * Exposes the localized texts of the alarm configuration as static string properties that each
 * fetch one entry from the embedded resource set named after this class, using a key equal to the
 * property's name. All properties share one ResourceManager and one Culture field. Setting Culture
 * therefore changes every later lookup, and nothing else holds state. Nothing has to be called
 * first, because the first property read builds the manager.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class Strings
    {
        /// <summary>
        /// Null until the ResourceManager getter first runs; after that the one manager is kept and
        /// reused by every lookup for the life of the process.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Null by default, and a null culture makes GetString use the calling thread's
        /// CurrentUICulture, falling back to the neutral resources when no satellite matches.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// Instances carry no state because every member is static; the internal constructor keeps
        /// creation within the assembly.
        /// </summary>
        internal Strings()
        {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The null check builds the manager once; the base name must match the embedded
                // resource's full name, namespace included, or lookups throw
                // MissingManifestResourceException.
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.AlarmConfigurationObjects.Strings", typeof(Strings).Assembly);
                // Returning the stored field means every property and every caller share one
                // instance and its cache of loaded resource sets.
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all resource lookups using
        ///   this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            // A new culture takes effect on the next lookup; strings already read keep the
            // language they were read in.
            set { resourceCulture = value; }
        }

        /// <summary>
        /// Each property below passes its own name as the key, so an entry missing from the
        /// resources yields null rather than an exception; renaming only the property or only the
        /// entry breaks the pair without any build error.
        /// </summary>
        internal static string AlarmClassErrorDefault_Name
        {
            get { return ResourceManager.GetString("AlarmClassErrorDefault_Name", resourceCulture); }
        }

        internal static string AlarmClassInfoDefault_Name
        {
            get { return ResourceManager.GetString("AlarmClassInfoDefault_Name", resourceCulture); }
        }

        /// <summary>
        /// The embedded and non-embedded variants are separate keys read on their own, so each
        /// needs its own entry in every translation.
        /// </summary>
        internal static string AlarmClassInternalEnumInputAssistantEmbeddedItemProviderHtmlDocu_Text
        {
            get { return ResourceManager.GetString("AlarmClassInternalEnumInputAssistantEmbeddedItemProviderHtmlDocu_Text", resourceCulture); }
        }

        internal static string AlarmClassInternalEnumInputAssistantItemProviderHtmlDocu_Text
        {
            get { return ResourceManager.GetString("AlarmClassInternalEnumInputAssistantItemProviderHtmlDocu_Text", resourceCulture); }
        }

        internal static string AlarmClassNotFound_Error
        {
            get { return ResourceManager.GetString("AlarmClassNotFound_Error", resourceCulture); }
        }

        internal static string AlarmClassWarningDefault_Name
        {
            get { return ResourceManager.GetString("AlarmClassWarningDefault_Name", resourceCulture); }
        }

        internal static string AlarmConfigurationDescriptionDownload_SyncProviderName
        {
            get { return ResourceManager.GetString("AlarmConfigurationDescriptionDownload_SyncProviderName", resourceCulture); }
        }

        internal static string AlarmConfigurationProvider
        {
            get { return ResourceManager.GetString("AlarmConfigurationProvider", resourceCulture); }
        }

        internal static string AlarmEnumInputAssistantEmbeddedItemProviderHtmlDocu_Text
        {
            get { return ResourceManager.GetString("AlarmEnumInputAssistantEmbeddedItemProviderHtmlDocu_Text", resourceCulture); }
        }

        internal static string AlarmEnumInputAssistantItemProviderHtmlDocu_Text
        {
            get { return ResourceManager.GetString("AlarmEnumInputAssistantItemProviderHtmlDocu_Text", resourceCulture); }
        }

        internal static string AlarmGroupEnumInputAssistantEmbeddedItemProviderHtmlDocu_Text
        {
            get { return ResourceManager.GetString("AlarmGroupEnumInputAssistantEmbeddedItemProviderHtmlDocu_Text", resourceCulture); }
        }

        internal static string AlarmGroupEnumInputAssistantItemProviderHtmlDocu_Text
        {
            get { return ResourceManager.GetString("AlarmGroupEnumInputAssistantItemProviderHtmlDocu_Text", resourceCulture); }
        }

        internal static string AlarmGroupInternalEnumInputAssistantEmbeddedItemProviderHtmlDocu_Text
        {
            get { return ResourceManager.GetString("AlarmGroupInternalEnumInputAssistantEmbeddedItemProviderHtmlDocu_Text", resourceCulture); }
        }

        internal static string AlarmGroupInternalEnumInputAssistantItemProviderHtmlDocu_Text
        {
            get { return ResourceManager.GetString("AlarmGroupInternalEnumInputAssistantItemProviderHtmlDocu_Text", resourceCulture); }
        }

        internal static string AlarmGroupInternalError_ResolutionFailed
        {
            get { return ResourceManager.GetString("AlarmGroupInternalError_ResolutionFailed", resourceCulture); }
        }

        /// <summary>
        /// The lookup matches the key text exactly and is case-sensitive by default, so digits,
        /// underscores and casing must stay as the resource file has them.
        /// </summary>
        internal static string AlarmInternalIds_0_ResolutionFailed
        {
            get { return ResourceManager.GetString("AlarmInternalIds_0_ResolutionFailed", resourceCulture); }
        }

        internal static string AlarmInternalIds_0_Resolved
        {
            get { return ResourceManager.GetString("AlarmInternalIds_0_Resolved", resourceCulture); }
        }

        internal static string AlarmInternalIds_Ambiguity_ResolutionFailed
        {
            get { return ResourceManager.GetString("AlarmInternalIds_Ambiguity_ResolutionFailed", resourceCulture); }
        }

        internal static string AlarmInternalIds_Ambiguity_Resolved
        {
            get { return ResourceManager.GetString("AlarmInternalIds_Ambiguity_Resolved", resourceCulture); }
        }

        internal static string AlarmStorageDefault_Name
        {
            get { return ResourceManager.GetString("AlarmStorageDefault_Name", resourceCulture); }
        }

        internal static string CancelledUpdateCompilerVersionDueToStorageProfile
        {
            // Every getter does a fresh lookup instead of keeping the string, so a Culture change
            // reaches all texts read afterwards.
            get { return ResourceManager.GetString("CancelledUpdateCompilerVersionDueToStorageProfile", resourceCulture); }
        }

        internal static string CommonAlarmEnumInputAssistantItemProviderHtmlDocu_Text
        {
            get { return ResourceManager.GetString("CommonAlarmEnumInputAssistantItemProviderHtmlDocu_Text", resourceCulture); }
        }

        internal static string DownloadAlarmConfigurationDescription_SyncFileDescription
        {
            get { return ResourceManager.GetString("DownloadAlarmConfigurationDescription_SyncFileDescription", resourceCulture); }
        }

        internal static string DownloadAlarmStorageDownload
        {
            // The download and upload texts are separate keys fetched alike; a language lacking
            // one of them shows the parent or neutral text for that key only.
            get { return ResourceManager.GetString("DownloadAlarmStorageDownload", resourceCulture); }
        }

        internal static string DownloadAlarmStorageFinish
        {
            get { return ResourceManager.GetString("DownloadAlarmStorageFinish", resourceCulture); }
        }

        internal static string DownloadAlarmStorageInitialize
        {
            get { return ResourceManager.GetString("DownloadAlarmStorageInitialize", resourceCulture); }
        }

        internal static string DownloadImage_SyncFileDescription
        {
            get { return ResourceManager.GetString("DownloadImage_SyncFileDescription", resourceCulture); }
        }

        internal static string DownloadTextlistDescription_SyncFileDescription
        {
            get { return ResourceManager.GetString("DownloadTextlistDescription_SyncFileDescription", resourceCulture); }
        }

        internal static string EventNoACK_Error
        {
            get { return ResourceManager.GetString("EventNoACK_Error", resourceCulture); }
        }

        internal static string EventNoACKorREP_Error
        {
            get { return ResourceManager.GetString("EventNoACKorREP_Error", resourceCulture); }
        }

        internal static string ForbiddenAreaObservation_Name
        {
            get { return ResourceManager.GetString("ForbiddenAreaObservation_Name", resourceCulture); }
        }

        internal static string ImageDownload_SyncProviderName
        {
            get { return ResourceManager.GetString("ImageDownload_SyncProviderName", resourceCulture); }
        }

        internal static string IncompleteAlarmConfiguration_Error
        {
            get { return ResourceManager.GetString("IncompleteAlarmConfiguration_Error", resourceCulture); }
        }

        internal static string InvalidChangeVarType_Error
        {
            get { return ResourceManager.GetString("InvalidChangeVarType_Error", resourceCulture); }
        }

        internal static string InvalidLatchVarType_Error
        {
            // GetString throws InvalidOperationException when the entry found under this key is
            // not a string, for example an image stored under the same name.
            get { return ResourceManager.GetString("InvalidLatchVarType_Error", resourceCulture); }
        }

        internal static string MaxRowCountTooSmall_Error
        {
            // No formatting happens here: the text comes back exactly as stored in the resources,
            // and callers fill in anything further.
            get { return ResourceManager.GetString("MaxRowCountTooSmall_Error", resourceCulture); }
        }

        internal static string MinFileSizeTooSmall_Error
        {
            get { return ResourceManager.GetString("MinFileSizeTooSmall_Error", resourceCulture); }
        }

        internal static string NoAlarmClassSelected_Error
        {
            get { return ResourceManager.GetString("NoAlarmClassSelected_Error", resourceCulture); }
        }

        internal static string NoAlarmClassTemplate_Text
        {
            get { return ResourceManager.GetString("NoAlarmClassTemplate_Text", resourceCulture); }
        }

        internal static string NoTransparentColor_Error
        {
            get { return ResourceManager.GetString("NoTransparentColor_Error", resourceCulture); }
        }

        internal static string OutOfAreaObservation_Name
        {
            get { return ResourceManager.GetString("OutOfAreaObservation_Name", resourceCulture); }
        }

        internal static string ReadingFileInfo
        {
            get { return ResourceManager.GetString("ReadingFileInfo", resourceCulture); }
        }

        internal static string ReferencedImageNotFound_Error
        {
            get { return ResourceManager.GetString("ReferencedImageNotFound_Error", resourceCulture); }
        }

        internal static string TextListDownload_SyncProviderName
        {
            get { return ResourceManager.GetString("TextListDownload_SyncProviderName", resourceCulture); }
        }

        internal static string TextListNotFound_Error
        {
            get { return ResourceManager.GetString("TextListNotFound_Error", resourceCulture); }
        }

        internal static string UploadAlarmStorageFinish
        {
            // Read through the same Culture field as every other text, so an upload message shown
            // after a Culture change appears in the new language.
            get { return ResourceManager.GetString("UploadAlarmStorageFinish", resourceCulture); }
        }

        internal static string UploadAlarmStorageInitialize
        {
            get { return ResourceManager.GetString("UploadAlarmStorageInitialize", resourceCulture); }
        }

        internal static string UploadAlarmStorageUpload
        {
            // Like every getter, this one goes through ResourceManager, so whichever text is read
            // first also pays for building the manager.
            get { return ResourceManager.GetString("UploadAlarmStorageUpload", resourceCulture); }
        }
    }
}
