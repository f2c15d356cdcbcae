// The plug-in's resources: the texts of Resources.resx beside this file, in the form the resource
// designer writes for a Resources.resx, and the icons and pictures (blank placeholders in Icons/)
// embedded under their names.
namespace PELTELOR.ElreVia.ProjectCompare.Properties {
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
                    resourceMan = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.ProjectCompare.Properties.Resources", typeof(Resources).Assembly);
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

        private static global::System.IO.Stream GetStream(string stName) {
            return typeof(Resources).Assembly.GetManifestResourceStream("PELTELOR.ElreVia.ProjectCompare.Properties." + stName);
        }

        internal static string ActionCannotTakePlace {
            get {
                return ResourceManager.GetString("ActionCannotTakePlace", resourceCulture);
            }
        }

        internal static string AdditionsCount {
            get {
                return ResourceManager.GetString("AdditionsCount", resourceCulture);
            }
        }

        internal static string CannotCompareDifferentObjectTypes {
            get {
                return ResourceManager.GetString("CannotCompareDifferentObjectTypes", resourceCulture);
            }
        }

        internal static string ChangesCount {
            get {
                return ResourceManager.GetString("ChangesCount", resourceCulture);
            }
        }

        internal static string CurrentProject {
            get {
                return ResourceManager.GetString("CurrentProject", resourceCulture);
            }
        }

        internal static string DeletionsCount {
            get {
                return ResourceManager.GetString("DeletionsCount", resourceCulture);
            }
        }

        internal static string DiffViewCaption {
            get {
                return ResourceManager.GetString("DiffViewCaption", resourceCulture);
            }
        }

        internal static string DiffViewDescription {
            get {
                return ResourceManager.GetString("DiffViewDescription", resourceCulture);
            }
        }

        internal static string HostRequired {
            get {
                return ResourceManager.GetString("HostRequired", resourceCulture);
            }
        }

        internal static string IgnoreComments {
            get {
                return ResourceManager.GetString("IgnoreComments", resourceCulture);
            }
        }

        internal static string IgnoreProperties {
            get {
                return ResourceManager.GetString("IgnoreProperties", resourceCulture);
            }
        }

        internal static string IgnoreWhitespace {
            get {
                return ResourceManager.GetString("IgnoreWhitespace", resourceCulture);
            }
        }

        internal static string Off {
            get {
                return ResourceManager.GetString("Off", resourceCulture);
            }
        }

        internal static string On {
            get {
                return ResourceManager.GetString("On", resourceCulture);
            }
        }

        internal static string PortInvalid {
            get {
                return ResourceManager.GetString("PortInvalid", resourceCulture);
            }
        }

        internal static string PortRequired {
            get {
                return ResourceManager.GetString("PortRequired", resourceCulture);
            }
        }

        internal static string ProjectCompareCommandDescription {
            get {
                return ResourceManager.GetString("ProjectCompareCommandDescription", resourceCulture);
            }
        }

        internal static string ProjectCompareCommandName {
            get {
                return ResourceManager.GetString("ProjectCompareCommandName", resourceCulture);
            }
        }

        internal static string ProjectCompareCommitAcceptedChangesDescription {
            get {
                return ResourceManager.GetString("ProjectCompareCommitAcceptedChangesDescription", resourceCulture);
            }
        }

        internal static string ProjectCompareCommitAcceptedChangesName {
            get {
                return ResourceManager.GetString("ProjectCompareCommitAcceptedChangesName", resourceCulture);
            }
        }

        internal static string ProjectDoesNotExist {
            get {
                return ResourceManager.GetString("ProjectDoesNotExist", resourceCulture);
            }
        }

        internal static string ProjectLocationRequired {
            get {
                return ResourceManager.GetString("ProjectLocationRequired", resourceCulture);
            }
        }

        internal static string PromptCommitChanges {
            get {
                return ResourceManager.GetString("PromptCommitChanges", resourceCulture);
            }
        }

        internal static string ReadOnlyText {
            get {
                return ResourceManager.GetString("ReadOnlyText", resourceCulture);
            }
        }

        internal static string SCLocationDoesNotExist {
            get {
                return ResourceManager.GetString("SCLocationDoesNotExist", resourceCulture);
            }
        }

        internal static string SCLocationRequired {
            get {
                return ResourceManager.GetString("SCLocationRequired", resourceCulture);
            }
        }

        internal static string TwoObjectsAreEqual {
            get {
                return ResourceManager.GetString("TwoObjectsAreEqual", resourceCulture);
            }
        }

        internal static string TwoProjectsAreEqual {
            get {
                return ResourceManager.GetString("TwoProjectsAreEqual", resourceCulture);
            }
        }

        internal static global::System.Drawing.Icon AcceptedAccessRights {
            get {
                return new global::System.Drawing.Icon(GetStream("AcceptedAccessRights.ico"));
            }
        }

        internal static global::System.Drawing.Icon AcceptedAddition {
            get {
                return new global::System.Drawing.Icon(GetStream("AcceptedAddition.ico"));
            }
        }

        internal static global::System.Drawing.Icon AcceptedContents {
            get {
                return new global::System.Drawing.Icon(GetStream("AcceptedContents.ico"));
            }
        }

        internal static global::System.Drawing.Icon AcceptedDeletion {
            get {
                return new global::System.Drawing.Icon(GetStream("AcceptedDeletion.ico"));
            }
        }

        internal static global::System.Drawing.Icon AcceptedProperties {
            get {
                return new global::System.Drawing.Icon(GetStream("AcceptedProperties.ico"));
            }
        }

        internal static global::System.Drawing.Icon DiffViewSmallIcon {
            get {
                return new global::System.Drawing.Icon(GetStream("DiffViewSmallIcon.ico"));
            }
        }

        internal static global::System.Drawing.Icon DifferentAccessRights {
            get {
                return new global::System.Drawing.Icon(GetStream("DifferentAccessRights.ico"));
            }
        }

        internal static global::System.Drawing.Icon DifferentContent {
            get {
                return new global::System.Drawing.Icon(GetStream("DifferentContent.ico"));
            }
        }

        internal static global::System.Drawing.Icon DifferentProperties {
            get {
                return new global::System.Drawing.Icon(GetStream("DifferentProperties.ico"));
            }
        }

        internal static global::System.Drawing.Icon Empty {
            get {
                return new global::System.Drawing.Icon(GetStream("Empty.ico"));
            }
        }

        internal static global::System.Drawing.Icon Ico_Commit {
            get {
                return new global::System.Drawing.Icon(GetStream("Ico_Commit.ico"));
            }
        }

        internal static global::System.Drawing.Icon Ico_Status_Modified_Children {
            get {
                return new global::System.Drawing.Icon(GetStream("Ico_Status_Modified_Children.ico"));
            }
        }

        internal static global::System.Drawing.Bitmap MarkedAsFailure {
            get {
                return new global::System.Drawing.Bitmap(GetStream("MarkedAsFailure.bmp"));
            }
        }
    }
}
