// The views' texts (Strings.resx beside this file), in the form the resource designer writes.
namespace PELTELOR.ElreVia.CrossReferenceView {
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
                    resourceMan = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.CrossReferenceView.Strings", typeof(Strings).Assembly);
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

        internal static string Access {
            get {
                return ResourceManager.GetString("Access", resourceCulture);
            }
        }

        internal static string Address {
            get {
                return ResourceManager.GetString("Address", resourceCulture);
            }
        }

        internal static string BrowseCallTreeCommandDescription {
            get {
                return ResourceManager.GetString("BrowseCallTreeCommandDescription", resourceCulture);
            }
        }

        internal static string BrowseCallTreeCommandName {
            get {
                return ResourceManager.GetString("BrowseCallTreeCommandName", resourceCulture);
            }
        }

        internal static string BrowseCrossReferencesCommandDescription {
            get {
                return ResourceManager.GetString("BrowseCrossReferencesCommandDescription", resourceCulture);
            }
        }

        internal static string BrowseCrossReferencesCommandName {
            get {
                return ResourceManager.GetString("BrowseCrossReferencesCommandName", resourceCulture);
            }
        }

        internal static string CallTreeViewCaption {
            get {
                return ResourceManager.GetString("CallTreeViewCaption", resourceCulture);
            }
        }

        internal static string CallTreeViewDescription {
            get {
                return ResourceManager.GetString("CallTreeViewDescription", resourceCulture);
            }
        }

        internal static string Comment {
            get {
                return ResourceManager.GetString("Comment", resourceCulture);
            }
        }

        internal static string CrossRefMessageCategory {
            get {
                return ResourceManager.GetString("CrossRefMessageCategory", resourceCulture);
            }
        }

        internal static string CrossRefPrintCaptionString {
            get {
                return ResourceManager.GetString("CrossRefPrintCaptionString", resourceCulture);
            }
        }

        internal static string CrossRefPrintCaptionVar {
            get {
                return ResourceManager.GetString("CrossRefPrintCaptionVar", resourceCulture);
            }
        }

        internal static string CrossReferenceViewCaption {
            get {
                return ResourceManager.GetString("CrossReferenceViewCaption", resourceCulture);
            }
        }

        internal static string CrossReferenceViewDescription {
            get {
                return ResourceManager.GetString("CrossReferenceViewDescription", resourceCulture);
            }
        }

        internal static string InternalError {
            get {
                return ResourceManager.GetString("InternalError", resourceCulture);
            }
        }

        internal static string Location {
            get {
                return ResourceManager.GetString("Location", resourceCulture);
            }
        }

        internal static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }

        internal static string Next {
            get {
                return ResourceManager.GetString("Next", resourceCulture);
            }
        }

        internal static string NothingFound {
            get {
                return ResourceManager.GetString("NothingFound", resourceCulture);
            }
        }

        internal static string Object {
            get {
                return ResourceManager.GetString("Object", resourceCulture);
            }
        }

        internal static string POU {
            get {
                return ResourceManager.GetString("POU", resourceCulture);
            }
        }

        internal static string Previous {
            get {
                return ResourceManager.GetString("Previous", resourceCulture);
            }
        }

        internal static string PrintCaptionInteractivePOU {
            get {
                return ResourceManager.GetString("PrintCaptionInteractivePOU", resourceCulture);
            }
        }

        internal static string PrintCaptionInteractiveVarInPOU {
            get {
                return ResourceManager.GetString("PrintCaptionInteractiveVarInPOU", resourceCulture);
            }
        }

        internal static string PrintPOUCaptionString {
            get {
                return ResourceManager.GetString("PrintPOUCaptionString", resourceCulture);
            }
        }

        internal static string Search {
            get {
                return ResourceManager.GetString("Search", resourceCulture);
            }
        }

        internal static string Searching {
            get {
                return ResourceManager.GetString("Searching", resourceCulture);
            }
        }

        internal static string SetAsRoot {
            get {
                return ResourceManager.GetString("SetAsRoot", resourceCulture);
            }
        }

        internal static string Type {
            get {
                return ResourceManager.GetString("Type", resourceCulture);
            }
        }

        internal static string Variable {
            get {
                return ResourceManager.GetString("Variable", resourceCulture);
            }
        }
    }
}
