// The plug-in's string resources (Strings.resx beside this file), in the form the resource
// designer writes for a Strings.resx.
namespace PELTELOR.ElreVia.DeviceRepository {
    using System;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Strings() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    resourceMan = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.DeviceRepository.Strings", typeof(Strings).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string AddStringAttribute {
            get {
                return ResourceManager.GetString("AddStringAttribute", resourceCulture);
            }
        }

        internal static string AllDeviceDescriptionConverter_Filter {
            get {
                return ResourceManager.GetString("AllDeviceDescriptionConverter_Filter", resourceCulture);
            }
        }

        internal static string AllDeviceDescriptionConverter_Name {
            get {
                return ResourceManager.GetString("AllDeviceDescriptionConverter_Name", resourceCulture);
            }
        }

        internal static string AppendChild {
            get {
                return ResourceManager.GetString("AppendChild", resourceCulture);
            }
        }

        /// <summary>An icon: the embedded picture Images.Checked.ico.</summary>
        internal static global::System.Drawing.Icon Checked {
            get {
                return new global::System.Drawing.Icon(typeof(Strings).Assembly.GetManifestResourceStream("PELTELOR.ElreVia.DeviceRepository.Images.Checked.ico"));
            }
        }

        internal static string CommandDownloadMissing {
            get {
                return ResourceManager.GetString("CommandDownloadMissing", resourceCulture);
            }
        }

        internal static string CommandDownloadMissingDescription {
            get {
                return ResourceManager.GetString("CommandDownloadMissingDescription", resourceCulture);
            }
        }

        internal static string DeviceDescriptionArchive {
            get {
                return ResourceManager.GetString("DeviceDescriptionArchive", resourceCulture);
            }
        }

        internal static string DeviceDownloadEnterNewDownloadServerHere {
            get {
                return ResourceManager.GetString("DeviceDownloadEnterNewDownloadServerHere", resourceCulture);
            }
        }

        internal static string DeviceDownloadNoUrlSpecified {
            get {
                return ResourceManager.GetString("DeviceDownloadNoUrlSpecified", resourceCulture);
            }
        }

        internal static string DeviceDownloadOptionEditor_Description {
            get {
                return ResourceManager.GetString("DeviceDownloadOptionEditor_Description", resourceCulture);
            }
        }

        internal static string DeviceDownloadOptionEditor_Name {
            get {
                return ResourceManager.GetString("DeviceDownloadOptionEditor_Name", resourceCulture);
            }
        }

        internal static string DeviceDownloadStandardDownloadServerInfo {
            get {
                return ResourceManager.GetString("DeviceDownloadStandardDownloadServerInfo", resourceCulture);
            }
        }

        internal static string DeviceDownloadStateCanceled {
            get {
                return ResourceManager.GetString("DeviceDownloadStateCanceled", resourceCulture);
            }
        }

        internal static string DeviceDownloadStateDownloadError {
            get {
                return ResourceManager.GetString("DeviceDownloadStateDownloadError", resourceCulture);
            }
        }

        internal static string DeviceDownloadStateDownloadFinished {
            get {
                return ResourceManager.GetString("DeviceDownloadStateDownloadFinished", resourceCulture);
            }
        }

        internal static string DeviceDownloadStateDownloading {
            get {
                return ResourceManager.GetString("DeviceDownloadStateDownloading", resourceCulture);
            }
        }

        internal static string DeviceDownloadStateFileNotFound {
            get {
                return ResourceManager.GetString("DeviceDownloadStateFileNotFound", resourceCulture);
            }
        }

        internal static string DeviceDownloadStateInstallationError {
            get {
                return ResourceManager.GetString("DeviceDownloadStateInstallationError", resourceCulture);
            }
        }

        internal static string DeviceDownloadStateInstallationFinished {
            get {
                return ResourceManager.GetString("DeviceDownloadStateInstallationFinished", resourceCulture);
            }
        }

        internal static string DeviceDownloadStateInstalling {
            get {
                return ResourceManager.GetString("DeviceDownloadStateInstalling", resourceCulture);
            }
        }

        internal static string DeviceDownloadStatePending {
            get {
                return ResourceManager.GetString("DeviceDownloadStatePending", resourceCulture);
            }
        }

        internal static string DeviceInstalledMessage {
            get {
                return ResourceManager.GetString("DeviceInstalledMessage", resourceCulture);
            }
        }

        internal static string DeviceInstalledSuccessfully {
            get {
                return ResourceManager.GetString("DeviceInstalledSuccessfully", resourceCulture);
            }
        }

        internal static string DeviceInstalledToolTip {
            get {
                return ResourceManager.GetString("DeviceInstalledToolTip", resourceCulture);
            }
        }

        internal static string DeviceInvalid {
            get {
                return ResourceManager.GetString("DeviceInvalid", resourceCulture);
            }
        }

        internal static string DeviceOutdated {
            get {
                return ResourceManager.GetString("DeviceOutdated", resourceCulture);
            }
        }

        internal static string DeviceRepositoryCommandDescription {
            get {
                return ResourceManager.GetString("DeviceRepositoryCommandDescription", resourceCulture);
            }
        }

        internal static string DeviceRepositoryCommandName {
            get {
                return ResourceManager.GetString("DeviceRepositoryCommandName", resourceCulture);
            }
        }

        internal static string DevicesInstalledSuccessfully {
            get {
                return ResourceManager.GetString("DevicesInstalledSuccessfully", resourceCulture);
            }
        }

        internal static string DownloadInProgress {
            get {
                return ResourceManager.GetString("DownloadInProgress", resourceCulture);
            }
        }

        internal static string ErrorInstallFromDeviceRepository {
            get {
                return ResourceManager.GetString("ErrorInstallFromDeviceRepository", resourceCulture);
            }
        }

        internal static string ErrorRuntimeIdentification {
            get {
                return ResourceManager.GetString("ErrorRuntimeIdentification", resourceCulture);
            }
        }

        internal static string ErrorUnknownFile {
            get {
                return ResourceManager.GetString("ErrorUnknownFile", resourceCulture);
            }
        }

        internal static string ExportDeviceDescription {
            get {
                return ResourceManager.GetString("ExportDeviceDescription", resourceCulture);
            }
        }

        internal static string ExportableOption_Name {
            get {
                return ResourceManager.GetString("ExportableOption_Name", resourceCulture);
            }
        }

        internal static string ExternalConverterMissing {
            get {
                return ResourceManager.GetString("ExternalConverterMissing", resourceCulture);
            }
        }

        internal static string ExternalConverterOutdated {
            get {
                return ResourceManager.GetString("ExternalConverterOutdated", resourceCulture);
            }
        }

        internal static string GetAttribute {
            get {
                return ResourceManager.GetString("GetAttribute", resourceCulture);
            }
        }

        internal static string InstallDeviceCommandDescription {
            get {
                return ResourceManager.GetString("InstallDeviceCommandDescription", resourceCulture);
            }
        }

        internal static string InstallDeviceCommandName {
            get {
                return ResourceManager.GetString("InstallDeviceCommandName", resourceCulture);
            }
        }

        internal static string MessageUpdate {
            get {
                return ResourceManager.GetString("MessageUpdate", resourceCulture);
            }
        }

        internal static string PromptDeleteDevice {
            get {
                return ResourceManager.GetString("PromptDeleteDevice", resourceCulture);
            }
        }

        internal static string PromptDeleteDevices {
            get {
                return ResourceManager.GetString("PromptDeleteDevices", resourceCulture);
            }
        }

        internal static string QueryReimportRepository {
            get {
                return ResourceManager.GetString("QueryReimportRepository", resourceCulture);
            }
        }

        internal static string RebuildDeviceCache {
            get {
                return ResourceManager.GetString("RebuildDeviceCache", resourceCulture);
            }
        }

        internal static string RebuildSaveCache {
            get {
                return ResourceManager.GetString("RebuildSaveCache", resourceCulture);
            }
        }

        internal static string SearchCue {
            get {
                return ResourceManager.GetString("SearchCue", resourceCulture);
            }
        }

        /// <summary>An icon: the embedded picture Images.Unchecked.ico.</summary>
        internal static global::System.Drawing.Icon Unchecked {
            get {
                return new global::System.Drawing.Icon(typeof(Strings).Assembly.GetManifestResourceStream("PELTELOR.ElreVia.DeviceRepository.Images.Unchecked.ico"));
            }
        }
    }
}
