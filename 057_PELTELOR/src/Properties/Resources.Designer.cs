// The plug-in's resources (Resources.resx beside this file), in the form the resource designer
// writes for a Resources.resx.
namespace PELTELOR.ElreVia.FileCommands.Properties {
    using System;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    resourceMan = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.FileCommands.Properties.Resources", typeof(Resources).Assembly);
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

        internal static string BackupFileCreationFailed {
            get {
                return ResourceManager.GetString("BackupFileCreationFailed", resourceCulture);
            }
        }

        internal static string ConvertProjectFailed {
            get {
                return ResourceManager.GetString("ConvertProjectFailed", resourceCulture);
            }
        }

        internal static string ConvertProjectFailedWithReason {
            get {
                return ResourceManager.GetString("ConvertProjectFailedWithReason", resourceCulture);
            }
        }

        internal static string CreateProjectFailed {
            get {
                return ResourceManager.GetString("CreateProjectFailed", resourceCulture);
            }
        }

        internal static string ErrorMergingObject {
            get {
                return ResourceManager.GetString("ErrorMergingObject", resourceCulture);
            }
        }

        internal static string FileExitDescription {
            get {
                return ResourceManager.GetString("FileExitDescription", resourceCulture);
            }
        }

        internal static string FileExitName {
            get {
                return ResourceManager.GetString("FileExitName", resourceCulture);
            }
        }

        internal static string FileSaveAndInstallDescription {
            get {
                return ResourceManager.GetString("FileSaveAndInstallDescription", resourceCulture);
            }
        }

        internal static string FileSaveAndInstallName {
            get {
                return ResourceManager.GetString("FileSaveAndInstallName", resourceCulture);
            }
        }

        internal static string FileSaveAsCompiledLibraryDescription {
            get {
                return ResourceManager.GetString("FileSaveAsCompiledLibraryDescription", resourceCulture);
            }
        }

        internal static string FileSaveAsCompiledLibraryFilter {
            get {
                return ResourceManager.GetString("FileSaveAsCompiledLibraryFilter", resourceCulture);
            }
        }

        internal static string FileSaveAsCompiledLibraryName {
            get {
                return ResourceManager.GetString("FileSaveAsCompiledLibraryName", resourceCulture);
            }
        }

        internal static string FileSaveAsCompiledLibraryTitle {
            get {
                return ResourceManager.GetString("FileSaveAsCompiledLibraryTitle", resourceCulture);
            }
        }

        internal static string FileSaveAsDescription {
            get {
                return ResourceManager.GetString("FileSaveAsDescription", resourceCulture);
            }
        }

        internal static string FileSaveAsName {
            get {
                return ResourceManager.GetString("FileSaveAsName", resourceCulture);
            }
        }

        internal static string FileSaveFilter {
            get {
                return ResourceManager.GetString("FileSaveFilter", resourceCulture);
            }
        }

        internal static string FileSaveFilterCompat {
            get {
                return ResourceManager.GetString("FileSaveFilterCompat", resourceCulture);
            }
        }

        internal static string FileSaveFilterCompatSimple {
            get {
                return ResourceManager.GetString("FileSaveFilterCompatSimple", resourceCulture);
            }
        }

        internal static string FileSaveFilterSimple {
            get {
                return ResourceManager.GetString("FileSaveFilterSimple", resourceCulture);
            }
        }

        internal static string FileSaveTitle {
            get {
                return ResourceManager.GetString("FileSaveTitle", resourceCulture);
            }
        }

        internal static string IncompleteLibraryInformation {
            get {
                return ResourceManager.GetString("IncompleteLibraryInformation", resourceCulture);
            }
        }

        internal static string MergeProject {
            get {
                return ResourceManager.GetString("MergeProject", resourceCulture);
            }
        }

        internal static string MergedObject {
            get {
                return ResourceManager.GetString("MergedObject", resourceCulture);
            }
        }

        internal static string OpenProjectFailed {
            get {
                return ResourceManager.GetString("OpenProjectFailed", resourceCulture);
            }
        }

        internal static string OpenProjectFailedSimple {
            get {
                return ResourceManager.GetString("OpenProjectFailedSimple", resourceCulture);
            }
        }

        internal static string ProjectAlreadyExists {
            get {
                return ResourceManager.GetString("ProjectAlreadyExists", resourceCulture);
            }
        }

        internal static string ProjectConcurrentlyUsed {
            get {
                return ResourceManager.GetString("ProjectConcurrentlyUsed", resourceCulture);
            }
        }

        internal static string ProjectUnsavedChanges {
            get {
                return ResourceManager.GetString("ProjectUnsavedChanges", resourceCulture);
            }
        }

        internal static string ProjectUnsavedChanges2 {
            get {
                return ResourceManager.GetString("ProjectUnsavedChanges2", resourceCulture);
            }
        }

        internal static string PromptPassword {
            get {
                return ResourceManager.GetString("PromptPassword", resourceCulture);
            }
        }

        internal static string PromptRemoveReleasedFlag {
            get {
                return ResourceManager.GetString("PromptRemoveReleasedFlag", resourceCulture);
            }
        }

        internal static string RemoveReleasedFlagFailed {
            get {
                return ResourceManager.GetString("RemoveReleasedFlagFailed", resourceCulture);
            }
        }

        internal static string SaveProjectFailed {
            get {
                return ResourceManager.GetString("SaveProjectFailed", resourceCulture);
            }
        }

        internal static string SaveProjectOkButSignatureFailed {
            get {
                return ResourceManager.GetString("SaveProjectOkButSignatureFailed", resourceCulture);
            }
        }

        internal static string UnsupportedFileType {
            get {
                return ResourceManager.GetString("UnsupportedFileType", resourceCulture);
            }
        }

        internal static string FileNewName {
            get {
                return ResourceManager.GetString("FileNewName", resourceCulture);
            }
        }

        internal static string FileNewDescription {
            get {
                return ResourceManager.GetString("FileNewDescription", resourceCulture);
            }
        }

        internal static string FileOpenName {
            get {
                return ResourceManager.GetString("FileOpenName", resourceCulture);
            }
        }

        internal static string FileOpenDescription {
            get {
                return ResourceManager.GetString("FileOpenDescription", resourceCulture);
            }
        }

        internal static string FileSaveName {
            get {
                return ResourceManager.GetString("FileSaveName", resourceCulture);
            }
        }

        internal static string FileSaveDescription {
            get {
                return ResourceManager.GetString("FileSaveDescription", resourceCulture);
            }
        }

        internal static string FileCloseName {
            get {
                return ResourceManager.GetString("FileCloseName", resourceCulture);
            }
        }

        internal static string FileCloseDescription {
            get {
                return ResourceManager.GetString("FileCloseDescription", resourceCulture);
            }
        }

        internal static string FileCommandCategoryText {
            get {
                return ResourceManager.GetString("FileCommandCategoryText", resourceCulture);
            }
        }

        internal static string FileCommandCategoryDescription {
            get {
                return ResourceManager.GetString("FileCommandCategoryDescription", resourceCulture);
            }
        }
    }
}
