// The legacy view factory's texts (LegacyStrings.resx beside this file), in the form the resource designer writes.
namespace PELTELOR.ElreVia.LegacyCrossReferenceView {
    using System;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class LegacyStrings {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal LegacyStrings() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    resourceMan = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.LegacyCrossReferenceView.LegacyStrings", typeof(LegacyStrings).Assembly);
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

        internal static string CrossRefViewFactoryDescription {
            get {
                return ResourceManager.GetString("CrossRefViewFactoryDescription", resourceCulture);
            }
        }

        internal static string CrossRefViewFactoryName {
            get {
                return ResourceManager.GetString("CrossRefViewFactoryName", resourceCulture);
            }
        }
    }
}
