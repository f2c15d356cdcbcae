// The documentation view's texts (its designer file was not in the part; written from the
// names the view reads).
namespace EvreZo.Common.Editor.DocumentationView {
    using System;

    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Strings() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("EvreZo.Common.Editor.DocumentationView.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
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

        internal static string LibraryDocumentationCannotShow {
            get {
                return ResourceManager.GetString("LibraryDocumentationCannotShow", resourceCulture);
            }
        }

        internal static string LibraryDocumentationCreating {
            get {
                return ResourceManager.GetString("LibraryDocumentationCreating", resourceCulture);
            }
        }

        internal static string LibraryDocumentationMissing {
            get {
                return ResourceManager.GetString("LibraryDocumentationMissing", resourceCulture);
            }
        }

        internal static string UpdateImpossibleNewerLibrary {
            get {
                return ResourceManager.GetString("UpdateImpossibleNewerLibrary", resourceCulture);
            }
        }
    }
}
