namespace PELTELOR.ElreVia.PackageManagement.Properties {
    using System.Drawing;
    using System.IO;

    /// <summary>
    ///   The resources of the package management: texts from Resources.resx, pictures from the
    ///   manifest resources "PELTELOR.ElreVia.PackageManagement.Resources.NAME.ico" (or .bmp).
    /// </summary>
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.PackageManagement.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        private static Stream Picture(string name) {
            return typeof(Resources).Assembly.GetManifestResourceStream("PELTELOR.ElreVia.PackageManagement.Resources." + name);
        }

        internal static string AddLibrariesAutomatically2 {
            get { return ResourceManager.GetString("AddLibrariesAutomatically2", Culture); }
        }

        internal static string AddMenuCommandInsertionPosition {
            get { return ResourceManager.GetString("AddMenuCommandInsertionPosition", Culture); }
        }

        internal static string AddMenuCommandItem {
            get { return ResourceManager.GetString("AddMenuCommandItem", Culture); }
        }

        internal static string AddMenuCommandPopupNoCommandOrName {
            get { return ResourceManager.GetString("AddMenuCommandPopupNoCommandOrName", Culture); }
        }

        internal static string AddName {
            get { return ResourceManager.GetString("AddName", Culture); }
        }

        internal static string AddOperationIsNotDefinedYet {
            get { return ResourceManager.GetString("AddOperationIsNotDefinedYet", Culture); }
        }

        internal static string AddPopupMenu {
            get { return ResourceManager.GetString("AddPopupMenu", Culture); }
        }

        internal static string AddProjectArchiveItemsButtonText {
            get { return ResourceManager.GetString("AddProjectArchiveItemsButtonText", Culture); }
        }

        internal static string AddToolbarCommandInsertionPosition {
            get { return ResourceManager.GetString("AddToolbarCommandInsertionPosition", Culture); }
        }

        internal static string AddToolbarCommandItem {
            get { return ResourceManager.GetString("AddToolbarCommandItem", Culture); }
        }

        internal static string AddViewItem {
            get { return ResourceManager.GetString("AddViewItem", Culture); }
        }

        internal static string AdjustPackageFolderMessageCaption {
            get { return ResourceManager.GetString("AdjustPackageFolderMessageCaption", Culture); }
        }

        internal static string AdjustPackageFolderMessageText {
            get { return ResourceManager.GetString("AdjustPackageFolderMessageText", Culture); }
        }

        internal static string AssignShortcutItem {
            get { return ResourceManager.GetString("AssignShortcutItem", Culture); }
        }

        internal static string AttributeIsNotACulture {
            get { return ResourceManager.GetString("AttributeIsNotACulture", Culture); }
        }

        internal static string AttributeNotABoolean {
            get { return ResourceManager.GetString("AttributeNotABoolean", Culture); }
        }

        internal static string ButtonAddLanguageToolTipText {
            get { return ResourceManager.GetString("ButtonAddLanguageToolTipText", Culture); }
        }

        internal static string ButtonDeleteLanguageToolTipText {
            get { return ResourceManager.GetString("ButtonDeleteLanguageToolTipText", Culture); }
        }

        internal static string ConstraintsDirectoryNotExist {
            get { return ResourceManager.GetString("ConstraintsDirectoryNotExist", Culture); }
        }

        internal static string ConstraintsFileNotExist {
            get { return ResourceManager.GetString("ConstraintsFileNotExist", Culture); }
        }

        internal static string ConstraintsNoEnumeration {
            get { return ResourceManager.GetString("ConstraintsNoEnumeration", Culture); }
        }

        internal static string ConstraintsNoGuid {
            get { return ResourceManager.GetString("ConstraintsNoGuid", Culture); }
        }

        internal static string ConstraintsNoPath {
            get { return ResourceManager.GetString("ConstraintsNoPath", Culture); }
        }

        internal static string ConstraintsNoSingleAttribute {
            get { return ResourceManager.GetString("ConstraintsNoSingleAttribute", Culture); }
        }

        internal static string ConstraintsNoValidFileItemId {
            get { return ResourceManager.GetString("ConstraintsNoValidFileItemId", Culture); }
        }

        internal static string ContextMenuAddText {
            get { return ResourceManager.GetString("ContextMenuAddText", Culture); }
        }

        internal static string ContextMenuComponentsText {
            get { return ResourceManager.GetString("ContextMenuComponentsText", Culture); }
        }

        internal static string ContextMenuDeleteText {
            get { return ResourceManager.GetString("ContextMenuDeleteText", Culture); }
        }

        internal static string ContextMenuDependenciesText {
            get { return ResourceManager.GetString("ContextMenuDependenciesText", Culture); }
        }

        internal static string ContextMenuExternalCallText {
            get { return ResourceManager.GetString("ContextMenuExternalCallText", Culture); }
        }

        internal static string ContextMenuInstallationText {
            get { return ResourceManager.GetString("ContextMenuInstallationText", Culture); }
        }

        internal static string ContextMenuItemsText {
            get { return ResourceManager.GetString("ContextMenuItemsText", Culture); }
        }

        internal static string ContextMenuPostInstallActionsText {
            get { return ResourceManager.GetString("ContextMenuPostInstallActionsText", Culture); }
        }

        internal static string ContextMenuUninstallationText {
            get { return ResourceManager.GetString("ContextMenuUninstallationText", Culture); }
        }

        internal static string ContraintsReferenceNotDefinedInFileTable {
            get { return ResourceManager.GetString("ContraintsReferenceNotDefinedInFileTable", Culture); }
        }

        internal static string ContraintsReferenceNotDefinedInStringTable {
            get { return ResourceManager.GetString("ContraintsReferenceNotDefinedInStringTable", Culture); }
        }

        internal static string CopyName {
            get { return ResourceManager.GetString("CopyName", Culture); }
        }

        internal static string CreateProfileChange {
            get { return ResourceManager.GetString("CreateProfileChange", Culture); }
        }

        internal static string CreateProfileChangeCaption {
            get { return ResourceManager.GetString("CreateProfileChangeCaption", Culture); }
        }

        internal static string CutName {
            get { return ResourceManager.GetString("CutName", Culture); }
        }

        internal static string DeleteName {
            get { return ResourceManager.GetString("DeleteName", Culture); }
        }

        internal static string DeviceDescriptionItem {
            get { return ResourceManager.GetString("DeviceDescriptionItem", Culture); }
        }

        internal static string DirectoryReferenceNotFound {
            get { return ResourceManager.GetString("DirectoryReferenceNotFound", Culture); }
        }

        internal static string DoNotShowThisMessageAgain {
            get { return ResourceManager.GetString("DoNotShowThisMessageAgain", Culture); }
        }

        internal static string DuplicateComponent {
            get { return ResourceManager.GetString("DuplicateComponent", Culture); }
        }

        internal static string DuplicateElement {
            get { return ResourceManager.GetString("DuplicateElement", Culture); }
        }

        internal static string DuplicateIdInfoString {
            get { return ResourceManager.GetString("DuplicateIdInfoString", Culture); }
        }

        internal static string DuplicateLocalizedElement {
            get { return ResourceManager.GetString("DuplicateLocalizedElement", Culture); }
        }

        internal static string DuplicateNeutralElement {
            get { return ResourceManager.GetString("DuplicateNeutralElement", Culture); }
        }

        internal static string DuplicateStringTableEntries {
            get { return ResourceManager.GetString("DuplicateStringTableEntries", Culture); }
        }

        internal static string DuplicateTargetDirectoryDefinition {
            get { return ResourceManager.GetString("DuplicateTargetDirectoryDefinition", Culture); }
        }

        internal static string EditPopupMenuCaption {
            get { return ResourceManager.GetString("EditPopupMenuCaption", Culture); }
        }

        internal static string ElementIsNotABool {
            get { return ResourceManager.GetString("ElementIsNotABool", Culture); }
        }

        internal static string ElementIsNotACulture {
            get { return ResourceManager.GetString("ElementIsNotACulture", Culture); }
        }

        internal static string ElementIsNotAGuid {
            get { return ResourceManager.GetString("ElementIsNotAGuid", Culture); }
        }

        internal static string ElementIsNotAShortcut {
            get { return ResourceManager.GetString("ElementIsNotAShortcut", Culture); }
        }

        internal static string ElementIsNotAVersion {
            get { return ResourceManager.GetString("ElementIsNotAVersion", Culture); }
        }

        internal static string ElementIsNotAnInt {
            get { return ResourceManager.GetString("ElementIsNotAnInt", Culture); }
        }

        internal static string Empty {
            get { return ResourceManager.GetString("Empty", Culture); }
        }

        internal static string ErrorDuringCopy {
            get { return ResourceManager.GetString("ErrorDuringCopy", Culture); }
        }

        internal static string ErrorDuringZip {
            get { return ResourceManager.GetString("ErrorDuringZip", Culture); }
        }

        internal static string ErrorFileCouldNotBeAccessed {
            get { return ResourceManager.GetString("ErrorFileCouldNotBeAccessed", Culture); }
        }

        internal static string ExternalCallError {
            get { return ResourceManager.GetString("ExternalCallError", Culture); }
        }

        internal static string ExternalCallInstallation {
            get { return ResourceManager.GetString("ExternalCallInstallation", Culture); }
        }

        internal static string ExternalCallItem {
            get { return ResourceManager.GetString("ExternalCallItem", Culture); }
        }

        internal static string ExternalCallUninstallation {
            get { return ResourceManager.GetString("ExternalCallUninstallation", Culture); }
        }

        internal static string FileItem {
            get { return ResourceManager.GetString("FileItem", Culture); }
        }

        internal static string FileReferenceNotFound {
            get { return ResourceManager.GetString("FileReferenceNotFound", Culture); }
        }

        internal static string Finalizing {
            get { return ResourceManager.GetString("Finalizing", Culture); }
        }

        internal static string InformationalProfileItem {
            get { return ResourceManager.GetString("InformationalProfileItem", Culture); }
        }

        internal static string InsertionPath2Popup {
            get { return ResourceManager.GetString("InsertionPath2Popup", Culture); }
        }

        internal static string InstallButtonText {
            get { return ResourceManager.GetString("InstallButtonText", Culture); }
        }

        internal static string InstallationDisplayText {
            get { return ResourceManager.GetString("InstallationDisplayText", Culture); }
        }

        internal static string InstallationEnvironmentVariable {
            get { return ResourceManager.GetString("InstallationEnvironmentVariable", Culture); }
        }

        internal static string InterfaceResourceFileItem {
            get { return ResourceManager.GetString("InterfaceResourceFileItem", Culture); }
        }

        internal static string InvalidPackageFileFormat {
            get { return ResourceManager.GetString("InvalidPackageFileFormat", Culture); }
        }

        internal static string KeyboardConfigurationItem {
            get { return ResourceManager.GetString("KeyboardConfigurationItem", Culture); }
        }

        internal static string LabelSelectionTextCommand {
            get { return ResourceManager.GetString("LabelSelectionTextCommand", Culture); }
        }

        internal static string LabelSelectionTextPopup {
            get { return ResourceManager.GetString("LabelSelectionTextPopup", Culture); }
        }

        internal static string Language {
            get { return ResourceManager.GetString("Language", Culture); }
        }

        internal static string LibraryItem {
            get { return ResourceManager.GetString("LibraryItem", Culture); }
        }

        internal static string LibraryProfileItem {
            get { return ResourceManager.GetString("LibraryProfileItem", Culture); }
        }

        internal static string LibraryiesCouldNotBeAdded {
            get { return ResourceManager.GetString("LibraryiesCouldNotBeAdded", Culture); }
        }

        internal static string LocalDriveRequired {
            get { return ResourceManager.GetString("LocalDriveRequired", Culture); }
        }

        internal static string ManifestNotFound {
            get { return ResourceManager.GetString("ManifestNotFound", Culture); }
        }

        internal static string MenuConfigurationItem {
            get { return ResourceManager.GetString("MenuConfigurationItem", Culture); }
        }

        internal static string MessageCategoryName {
            get { return ResourceManager.GetString("MessageCategoryName", Culture); }
        }

        internal static string MissingAttribute {
            get { return ResourceManager.GetString("MissingAttribute", Culture); }
        }

        internal static string MissingDefaultValue {
            get { return ResourceManager.GetString("MissingDefaultValue", Culture); }
        }

        internal static string MissingElement {
            get { return ResourceManager.GetString("MissingElement", Culture); }
        }

        internal static string MissingFrameConfiguration {
            get { return ResourceManager.GetString("MissingFrameConfiguration", Culture); }
        }

        internal static string MissingFrameConfiguration2 {
            get { return ResourceManager.GetString("MissingFrameConfiguration2", Culture); }
        }

        internal static string MissingNeutralElement {
            get { return ResourceManager.GetString("MissingNeutralElement", Culture); }
        }

        internal static string More {
            get { return ResourceManager.GetString("More", Culture); }
        }

        internal static string NoIcon {
            get { return ResourceManager.GetString("NoIcon", Culture); }
        }

        internal static string Node {
            get { return ResourceManager.GetString("Node", Culture); }
        }

        internal static string NoteSourceLib {
            get { return ResourceManager.GetString("NoteSourceLib", Culture); }
        }

        internal static string OnlineHelpFileItem {
            get { return ResourceManager.GetString("OnlineHelpFileItem", Culture); }
        }

        internal static string OnlineHelpMergeItem {
            get { return ResourceManager.GetString("OnlineHelpMergeItem", Culture); }
        }

        internal static string OnlineHelpStructureItem {
            get { return ResourceManager.GetString("OnlineHelpStructureItem", Culture); }
        }

        internal static string OpenFileDialogProjectArchiveTitle {
            get { return ResourceManager.GetString("OpenFileDialogProjectArchiveTitle", Culture); }
        }

        internal static string OpenFileDialogTitle {
            get { return ResourceManager.GetString("OpenFileDialogTitle", Culture); }
        }

        internal static string OpenProjectAction {
            get { return ResourceManager.GetString("OpenProjectAction", Culture); }
        }

        internal static string OptionItem {
            get { return ResourceManager.GetString("OptionItem", Culture); }
        }

        internal static string PackageAlreadyInstalled {
            get { return ResourceManager.GetString("PackageAlreadyInstalled", Culture); }
        }

        internal static string PackageCreationError {
            get { return ResourceManager.GetString("PackageCreationError", Culture); }
        }

        internal static string PackageDesignerCaption {
            get { return ResourceManager.GetString("PackageDesignerCaption", Culture); }
        }

        internal static string PackageDesignerDescription {
            get { return ResourceManager.GetString("PackageDesignerDescription", Culture); }
        }

        internal static string PackageHasBeenBlocked {
            get { return ResourceManager.GetString("PackageHasBeenBlocked", Culture); }
        }

        internal static string PackageSuccesfullyCreated {
            get { return ResourceManager.GetString("PackageSuccesfullyCreated", Culture); }
        }

        internal static string PackageSuccessfullyInstalled {
            get { return ResourceManager.GetString("PackageSuccessfullyInstalled", Culture); }
        }

        internal static string PackageSuccessfullyUninstalled {
            get { return ResourceManager.GetString("PackageSuccessfullyUninstalled", Culture); }
        }

        internal static string PasteName {
            get { return ResourceManager.GetString("PasteName", Culture); }
        }

        internal static string PleaseDefineThePlaceholderFirstText {
            get { return ResourceManager.GetString("PleaseDefineThePlaceholderFirstText", Culture); }
        }

        internal static string PlugInItem {
            get { return ResourceManager.GetString("PlugInItem", Culture); }
        }

        internal static string PlugInResourceFileItem {
            get { return ResourceManager.GetString("PlugInResourceFileItem", Culture); }
        }

        internal static string ProfileCannotBeInstalledException2 {
            get { return ResourceManager.GetString("ProfileCannotBeInstalledException2", Culture); }
        }

        internal static string ProfileChangeItem {
            get { return ResourceManager.GetString("ProfileChangeItem", Culture); }
        }

        internal static string ProfileItem {
            get { return ResourceManager.GetString("ProfileItem", Culture); }
        }

        internal static string RemoveOperationIsNotDefinedYet {
            get { return ResourceManager.GetString("RemoveOperationIsNotDefinedYet", Culture); }
        }

        internal static string RequiredInstallerVersion {
            get { return ResourceManager.GetString("RequiredInstallerVersion", Culture); }
        }

        internal static string RequirementNotFulfilled {
            get { return ResourceManager.GetString("RequirementNotFulfilled", Culture); }
        }

        internal static string SaveFileDialogTitle {
            get { return ResourceManager.GetString("SaveFileDialogTitle", Culture); }
        }

        internal static string SqlCreateDb {
            get { return ResourceManager.GetString("SqlCreateDb", Culture); }
        }

        internal static string StringTableIdColumnText {
            get { return ResourceManager.GetString("StringTableIdColumnText", Culture); }
        }

        internal static string StringTableNewPlaceholder {
            get { return ResourceManager.GetString("StringTableNewPlaceholder", Culture); }
        }

        internal static string StringTableNewValue {
            get { return ResourceManager.GetString("StringTableNewValue", Culture); }
        }

        internal static string TableDuplicatePlaceholdersError {
            get { return ResourceManager.GetString("TableDuplicatePlaceholdersError", Culture); }
        }

        internal static string Text {
            get { return ResourceManager.GetString("Text", Culture); }
        }

        internal static string ToolbarConfigurationItem {
            get { return ResourceManager.GetString("ToolbarConfigurationItem", Culture); }
        }

        internal static string ToolbarNameRequired {
            get { return ResourceManager.GetString("ToolbarNameRequired", Culture); }
        }

        internal static string UnassignShortcutItem {
            get { return ResourceManager.GetString("UnassignShortcutItem", Culture); }
        }

        internal static string UninstallButtonText {
            get { return ResourceManager.GetString("UninstallButtonText", Culture); }
        }

        internal static string UninstallationDisplayText {
            get { return ResourceManager.GetString("UninstallationDisplayText", Culture); }
        }

        internal static string UninstallationEnvironmentVariable {
            get { return ResourceManager.GetString("UninstallationEnvironmentVariable", Culture); }
        }

        internal static string UnknownAttribute {
            get { return ResourceManager.GetString("UnknownAttribute", Culture); }
        }

        internal static string UnknownElement {
            get { return ResourceManager.GetString("UnknownElement", Culture); }
        }

        internal static string UnknownValue {
            get { return ResourceManager.GetString("UnknownValue", Culture); }
        }

        internal static string UnresolvedComponentReference {
            get { return ResourceManager.GetString("UnresolvedComponentReference", Culture); }
        }

        internal static string UnresolvedFileItemReference {
            get { return ResourceManager.GetString("UnresolvedFileItemReference", Culture); }
        }

        internal static string UnresolvedStringTableReference {
            get { return ResourceManager.GetString("UnresolvedStringTableReference", Culture); }
        }

        internal static string UnresolvedTargetDirectoryDefinitionReference {
            get { return ResourceManager.GetString("UnresolvedTargetDirectoryDefinitionReference", Culture); }
        }

        internal static string ValidPackage {
            get { return ResourceManager.GetString("ValidPackage", Culture); }
        }

        internal static string ValueColumnText {
            get { return ResourceManager.GetString("ValueColumnText", Culture); }
        }

        internal static string VendorDescriptionItem {
            get { return ResourceManager.GetString("VendorDescriptionItem", Culture); }
        }

        internal static string VisualizationExtensionItem {
            get { return ResourceManager.GetString("VisualizationExtensionItem", Culture); }
        }

        internal static string VisualizationStyle {
            get { return ResourceManager.GetString("VisualizationStyle", Culture); }
        }

        internal static Icon Component {
            get { return new Icon(Picture("Component.ico")); }
        }

        internal static Icon Device {
            get { return new Icon(Picture("Device.ico")); }
        }

        internal static Icon EditCopy {
            get { return new Icon(Picture("EditCopy.ico")); }
        }

        internal static Icon EditCut {
            get { return new Icon(Picture("EditCut.ico")); }
        }

        internal static Icon EditPaste {
            get { return new Icon(Picture("EditPaste.ico")); }
        }

        internal static Icon File {
            get { return new Icon(Picture("File.ico")); }
        }

        internal static Icon FolderSmall {
            get { return new Icon(Picture("FolderSmall.ico")); }
        }

        internal static Icon Help {
            get { return new Icon(Picture("Help.ico")); }
        }

        internal static Icon InfoIcon {
            get { return new Icon(Picture("InfoIcon.ico")); }
        }

        internal static Icon KeyboardUsageSmall {
            get { return new Icon(Picture("KeyboardUsageSmall.ico")); }
        }

        internal static Icon LibManEditorSmall {
            get { return new Icon(Picture("LibManEditorSmall.ico")); }
        }

        internal static Icon PackageDesigner {
            get { return new Icon(Picture("PackageDesigner.ico")); }
        }

        internal static Icon PopupMenu {
            get { return new Icon(Picture("PopupMenu.ico")); }
        }

        internal static Icon ToolBoxSmall {
            get { return new Icon(Picture("ToolBoxSmall.ico")); }
        }

        internal static Icon ViewSmall {
            get { return new Icon(Picture("ViewSmall.ico")); }
        }

        internal static Icon VisualEditorSmall {
            get { return new Icon(Picture("VisualEditorSmall.ico")); }
        }

        internal static Icon VisualizationStyles {
            get { return new Icon(Picture("VisualizationStyles.ico")); }
        }

        internal static Icon plugIn {
            get { return new Icon(Picture("plugIn.ico")); }
        }

        internal static Bitmap Delete {
            get { return new Bitmap(Picture("Delete.bmp")); }
        }

        internal static Bitmap GrantPermissionSmall {
            get { return new Bitmap(Picture("GrantPermissionSmall.bmp")); }
        }

    }
}
