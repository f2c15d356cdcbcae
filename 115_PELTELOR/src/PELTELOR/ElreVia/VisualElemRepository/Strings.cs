// The texts of the visual element
// repository, from the resource set "PELTELOR.ElreVia.VisualElemRepository.Strings".
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// Every member is static. Each text property looks up the resource whose key is the property's
    /// own name, through one shared ResourceManager and in whatever Culture holds at the moment of
    /// the call. Nothing is cached per text, so a change of Culture shows on the next read of any
    /// property. When adding a text, the key string, the property name and the entry in the
    /// resource set must all agree.
    /// </summary>
    internal class Strings
    {
        /// <summary>
        /// Stays null until the first read of ResourceManager or of any text property. It then
        /// holds the one manager that every later read reuses.
        /// </summary>
        private static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // The manager is made only on first use. It finds the resource set by its full
                // name in the assembly of this class and, for specific cultures, in that
                // assembly's satellite assemblies. A missing resource set does not fail here: it
                // fails on the first GetString, with a MissingManifestResourceException.
                if (null == s_resourceManager)
                    s_resourceManager = new ResourceManager("PELTELOR.ElreVia.VisualElemRepository.Strings", typeof(Strings).Assembly);
                return s_resourceManager;
            }
        }

        /// <summary>
        /// Null by default, in which case GetString uses the current UI culture of the calling
        /// thread. A lookup that finds no text for a specific culture falls back through its parent
        /// cultures to the neutral resources.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// The texts are handed back exactly as stored in the resources, since this class does no
        /// formatting of its own. Whatever a caller does with them, such as filling in values,
        /// happens outside this class.
        /// </summary>
        internal static string ActiveProfileChangedAutomaticallyCompatibility_Pattern
        {
            get { return ResourceManager.GetString("ActiveProfileChangedAutomaticallyCompatibility_Pattern", Culture); }
        }

        internal static string ActiveProfileChangedAutomatically_Pattern
        {
            get { return ResourceManager.GetString("ActiveProfileChangedAutomatically_Pattern", Culture); }
        }

        internal static string ActiveProfileChanged_Pattern
        {
            get { return ResourceManager.GetString("ActiveProfileChanged_Pattern", Culture); }
        }

        internal static string AllRepositories_Name
        {
            get { return ResourceManager.GetString("AllRepositories_Name", Culture); }
        }

        internal static string ArchiveReposProfile_Description
        {
            get { return ResourceManager.GetString("ArchiveReposProfile_Description", Culture); }
        }

        internal static string ArchiveReposProfile_Name
        {
            get { return ResourceManager.GetString("ArchiveReposProfile_Name", Culture); }
        }

        internal static string ArchiveRepos_Description
        {
            get { return ResourceManager.GetString("ArchiveRepos_Description", Culture); }
        }

        internal static string ArchiveRepos_Name
        {
            get { return ResourceManager.GetString("ArchiveRepos_Name", Culture); }
        }

        /// <summary>
        /// GetString returns null rather than throwing when the key is found in no culture of the
        /// resource set. A key that drifts away from its resource entry therefore shows up as a
        /// null text wherever the caller uses it, not as an error here.
        /// </summary>
        internal static string ArchiveRepos_OverwritingExistingRepository
        {
            get { return ResourceManager.GetString("ArchiveRepos_OverwritingExistingRepository", Culture); }
        }

        internal static string ArchiveRepos_OverwritingExistingRepositoryProfile
        {
            get { return ResourceManager.GetString("ArchiveRepos_OverwritingExistingRepositoryProfile", Culture); }
        }

        internal static string AutomaticallyFixedWrongArrayUpperBorder
        {
            get { return ResourceManager.GetString("AutomaticallyFixedWrongArrayUpperBorder", Culture); }
        }

        internal static string CheckVisuElements_BarMessage
        {
            get { return ResourceManager.GetString("CheckVisuElements_BarMessage", Culture); }
        }

        internal static string CheckVisuElements_Meter
        {
            get { return ResourceManager.GetString("CheckVisuElements_Meter", Culture); }
        }

        internal static string CheckVisualElements_HotkeyFullOperable
        {
            get { return ResourceManager.GetString("CheckVisualElements_HotkeyFullOperable", Culture); }
        }

        internal static string CheckVisualElements_HotkeyLimitAccess
        {
            get { return ResourceManager.GetString("CheckVisualElements_HotkeyLimitAccess", Culture); }
        }

        internal static string CheckVisualElements_HotkeyOperable
        {
            get { return ResourceManager.GetString("CheckVisualElements_HotkeyOperable", Culture); }
        }

        internal static string CheckVisualElements_HotkeyRightsDiff
        {
            get { return ResourceManager.GetString("CheckVisualElements_HotkeyRightsDiff", Culture); }
        }

        internal static string CheckVisualElements_HotkeyUpdateGeneral
        {
            get { return ResourceManager.GetString("CheckVisualElements_HotkeyUpdateGeneral", Culture); }
        }

        internal static string CheckVisualElements_HotkeyUpdateText
        {
            get { return ResourceManager.GetString("CheckVisualElements_HotkeyUpdateText", Culture); }
        }

        internal static string ClosingOpenVisuEditors
        {
            get { return ResourceManager.GetString("ClosingOpenVisuEditors", Culture); }
        }

        internal static string CollectingObjectsToUpdate
        {
            get { return ResourceManager.GetString("CollectingObjectsToUpdate", Culture); }
        }

        internal static string ConsistencyCheck_Proposal
        {
            get { return ResourceManager.GetString("ConsistencyCheck_Proposal", Culture); }
        }

        /// <summary>
        /// Like every text here, the consistency texts are read anew on each access. Two reads on
        /// either side of a change of Culture can therefore return different languages.
        /// </summary>
        internal static string Consistency_FileMissing
        {
            get { return ResourceManager.GetString("Consistency_FileMissing", Culture); }
        }

        internal static string Consistency_IncompatibleProfile
        {
            get { return ResourceManager.GetString("Consistency_IncompatibleProfile", Culture); }
        }

        internal static string Consistency_IncompatibleVersion
        {
            get { return ResourceManager.GetString("Consistency_IncompatibleVersion", Culture); }
        }

        internal static string Consistency_MultipleFiles
        {
            get { return ResourceManager.GetString("Consistency_MultipleFiles", Culture); }
        }

        internal static string Consistency_NotNeededFile
        {
            get { return ResourceManager.GetString("Consistency_NotNeededFile", Culture); }
        }

        internal static string Consistency_RootfolderNotExisting
        {
            get { return ResourceManager.GetString("Consistency_RootfolderNotExisting", Culture); }
        }

        internal static string Conversion_Error
        {
            get { return ResourceManager.GetString("Conversion_Error", Culture); }
        }

        internal static string Conversion_Warning
        {
            get { return ResourceManager.GetString("Conversion_Warning", Culture); }
        }

        internal static string ConverterNotAvailable_Error
        {
            get { return ResourceManager.GetString("ConverterNotAvailable_Error", Culture); }
        }

        internal static string ExceptionDuringRepositoryInit
        {
            get { return ResourceManager.GetString("ExceptionDuringRepositoryInit", Culture); }
        }

        internal static string ExtensionAlreadyExisting
        {
            get { return ResourceManager.GetString("ExtensionAlreadyExisting", Culture); }
        }

        internal static string ExtensionsArchiveReposProfile_Description
        {
            get { return ResourceManager.GetString("ExtensionsArchiveReposProfile_Description", Culture); }
        }

        internal static string ExtensionsArchiveReposProfile_Name
        {
            get { return ResourceManager.GetString("ExtensionsArchiveReposProfile_Name", Culture); }
        }

        internal static string InputLibraryNotLoaded
        {
            get { return ResourceManager.GetString("InputLibraryNotLoaded", Culture); }
        }

        internal static string InvalidChildElementsListAttribute_Error
        {
            get { return ResourceManager.GetString("InvalidChildElementsListAttribute_Error", Culture); }
        }

        internal static string LibrariesNotCompatibleToProfile_Warning
        {
            get { return ResourceManager.GetString("LibrariesNotCompatibleToProfile_Warning", Culture); }
        }

        internal static string LibraryTextIdsNotUpToDate
        {
            get { return ResourceManager.GetString("LibraryTextIdsNotUpToDate", Culture); }
        }

        internal static string LocalizationExportError_Message
        {
            get { return ResourceManager.GetString("LocalizationExportError_Message", Culture); }
        }

        internal static string LocalizationExportOk_Message
        {
            get { return ResourceManager.GetString("LocalizationExportOk_Message", Culture); }
        }

        internal static string MissingCrcIdAttribute_Error
        {
            get { return ResourceManager.GetString("MissingCrcIdAttribute_Error", Culture); }
        }

        internal static string NoConverterContext3AttachedElementInstances_Error
        {
            get { return ResourceManager.GetString("NoConverterContext3AttachedElementInstances_Error", Culture); }
        }

        internal static string NotCorrectObjectImage
        {
            get { return ResourceManager.GetString("NotCorrectObjectImage", Culture); }
        }

        internal static string NotExistingObjectImage
        {
            get { return ResourceManager.GetString("NotExistingObjectImage", Culture); }
        }

        internal static string Package_OverwritingExistingRepositoryExtension
        {
            get { return ResourceManager.GetString("Package_OverwritingExistingRepositoryExtension", Culture); }
        }

        internal static string ProblemDuringPutLanguageModel
        {
            get { return ResourceManager.GetString("ProblemDuringPutLanguageModel", Culture); }
        }

        internal static string RequiredIdentifierConflict_Error
        {
            get { return ResourceManager.GetString("RequiredIdentifierConflict_Error", Culture); }
        }

        internal static string ResolutionInfoActiveVisuProfile
        {
            get { return ResourceManager.GetString("ResolutionInfoActiveVisuProfile", Culture); }
        }

        internal static string ResolutionInfoVisuProfileDefault
        {
            get { return ResourceManager.GetString("ResolutionInfoVisuProfileDefault", Culture); }
        }

        internal static string SignatureNotFound
        {
            get { return ResourceManager.GetString("SignatureNotFound", Culture); }
        }

        internal static string TextIdNotFound
        {
            get { return ResourceManager.GetString("TextIdNotFound", Culture); }
        }

        internal static string TooComplexNamespace_Error
        {
            get { return ResourceManager.GetString("TooComplexNamespace_Error", Culture); }
        }

        internal static string UpdatingLanguageModel
        {
            get { return ResourceManager.GetString("UpdatingLanguageModel", Culture); }
        }

        internal static string UpdatingLibraryManagers
        {
            get { return ResourceManager.GetString("UpdatingLibraryManagers", Culture); }
        }

        internal static string UpdatingVisualizations
        {
            get { return ResourceManager.GetString("UpdatingVisualizations", Culture); }
        }

        internal static string UsedExtensionNotFound
        {
            get { return ResourceManager.GetString("UsedExtensionNotFound", Culture); }
        }

        internal static string VisualElementInterfaceNotAvailable_Error
        {
            get { return ResourceManager.GetString("VisualElementInterfaceNotAvailable_Error", Culture); }
        }

        /// <summary>
        /// This is the last text of the set. A new text is added as one more property of the same
        /// form, with its key spelled exactly as the property name and a matching entry in the
        /// resource set.
        /// </summary>
        internal static string Visualizations_Unit
        {
            get { return ResourceManager.GetString("Visualizations_Unit", Culture); }
        }
    }
}
