/*
 * Gives the import and export commands their user texts. Each property looks up the resource whose
 * key equals its own name, through one shared ResourceManager and in the culture held in Culture.
 * The manager is made on first use from the Strings resources embedded in this assembly, so
 * nothing is read until a text is first asked for.
 */
namespace ImportExport.Commands
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The texts of the import and export commands, from the Strings resources of this assembly.
    /// </summary>
    internal class Strings
    {
        /// <summary>
        /// Null until the ResourceManager property is first read; from then on it holds the manager
        /// that every lookup reuses.
        /// </summary>
        private static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (s_resourceManager == null)
                {
                    // The base name is this class's full name, ImportExport.Commands.Strings, so
                    // the embedded resources must carry that name for any lookup to find them.
                    s_resourceManager = new ResourceManager(typeof(Strings).FullName, typeof(Strings).Assembly);
                }

                return s_resourceManager;
            }
        }

        /// <summary>
        /// Null unless set, and then the ResourceManager resolves each text in the current UI
        /// culture of the calling thread. Setting it makes every later lookup use that culture,
        /// falling back to the neutral resources.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Each property passes its own name as the resource key, so a property renamed without its
        /// resource entry no longer finds its text. Texts are looked up anew on every read, so a
        /// changed Culture takes effect at once.
        /// </summary>
        internal static string CreateDevice_DeviceRequiredToImportProcessMessage { get { return Get("CreateDevice_DeviceRequiredToImportProcessMessage"); } }

        internal static string ExportCommand_Name { get { return Get("ExportCommand_Name"); } }

        internal static string ImportCommand_BrokenObject { get { return Get("ImportCommand_BrokenObject"); } }

        internal static string ImportCommand_ColumnsNotFound { get { return Get("ImportCommand_ColumnsNotFound"); } }

        internal static string ImportCommand_ConnectionNotAllowed { get { return Get("ImportCommand_ConnectionNotAllowed"); } }

        internal static string ImportCommand_ConnectorNotFound { get { return Get("ImportCommand_ConnectorNotFound"); } }

        internal static string ImportCommand_DeviceNotSpecified { get { return Get("ImportCommand_DeviceNotSpecified"); } }

        internal static string ImportCommand_DeviceSameNameConflict { get { return Get("ImportCommand_DeviceSameNameConflict"); } }

        internal static string ImportCommand_IncorrectEditing { get { return Get("ImportCommand_IncorrectEditing"); } }

        internal static string ImportCommand_MaxNumberDevices { get { return Get("ImportCommand_MaxNumberDevices"); } }

        internal static string ImportCommand_MaxNumberDevicesExplicitConnector { get { return Get("ImportCommand_MaxNumberDevicesExplicitConnector"); } }

        internal static string ImportCommand_MaxNumberMappings { get { return Get("ImportCommand_MaxNumberMappings"); } }

        internal static string ImportCommand_MustHaveColumn { get { return Get("ImportCommand_MustHaveColumn"); } }

        internal static string ImportCommand_Name { get { return Get("ImportCommand_Name"); } }

        internal static string ImportCommand_NoContentToImport { get { return Get("ImportCommand_NoContentToImport"); } }

        internal static string ImportCommand_NoContentToImportByConnector { get { return Get("ImportCommand_NoContentToImportByConnector"); } }

        internal static string ImportCommand_NoContentToImportByDevice { get { return Get("ImportCommand_NoContentToImportByDevice"); } }

        internal static string ImportCommand_ObjectNotFound { get { return Get("ImportCommand_ObjectNotFound"); } }

        internal static string ImportCommand_RowAndColumnNotMatch { get { return Get("ImportCommand_RowAndColumnNotMatch"); } }

        internal static string ImportCommand_ValueCannotAssigned { get { return Get("ImportCommand_ValueCannotAssigned"); } }

        internal static string ImportCommand_ValueNotMatch { get { return Get("ImportCommand_ValueNotMatch"); } }

        internal static string ImportCommand_WrongObject { get { return Get("ImportCommand_WrongObject"); } }

        internal static string MultilineTextBoxCell_MaximumElementsWarning { get { return Get("MultilineTextBoxCell_MaximumElementsWarning"); } }

        internal static string ProgressBar_ExportingDevice { get { return Get("ProgressBar_ExportingDevice"); } }

        internal static string ProgressBar_FinishingImportProcess { get { return Get("ProgressBar_FinishingImportProcess"); } }

        internal static string ProgressBar_ImportingDevice { get { return Get("ProgressBar_ImportingDevice"); } }

        internal static string ProgressBar_ImportingMapping { get { return Get("ProgressBar_ImportingMapping"); } }

        internal static string ProgressBar_ReadingDevice { get { return Get("ProgressBar_ReadingDevice"); } }

        internal static string ProgressBar_ReadingFile { get { return Get("ProgressBar_ReadingFile"); } }

        internal static string ProgressBar_ReadingLine { get { return Get("ProgressBar_ReadingLine"); } }

        internal static string ProgressBar_Reverting { get { return Get("ProgressBar_Reverting"); } }

        internal static string SaveFileDialog_Filter { get { return Get("SaveFileDialog_Filter"); } }

        private static string Get(string name)
        {
            // Shared by all the properties. A key with no entry in the resources yields null
            // rather than an exception.
            return ResourceManager.GetString(name, Culture);
        }
    }
}
