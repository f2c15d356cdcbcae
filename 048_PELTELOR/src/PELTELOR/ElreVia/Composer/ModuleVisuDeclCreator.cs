/*
 * Reads the optional Visu section of a module declaration into a ModuleVisuDecl. The section
 * supplies the Toplevel_Tab flag and the Page and Embedded class lists, which fall back to false
 * or an empty list when the section or the definition is missing.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// Liest <c>Visu</c> Deklarationsabschnitt, erzeugt <see cref="ModuleVisuDecl"/>
    /// </summary>
    class ModuleVisuDeclCreator : IExtensionDeclCreator
    {
        public static readonly string ID = StandardExtension.SPrefix + ".visu";
        public string Id
        {
            get { return ID; }
        }
        public IExtensionDecl Read(IMDecl mdcl)
        {
            bool bVisuToplevelTab = false;
            // These empty lists are also the defaults passed to GetDefOptVal below, so a missing
            // Page or Embedded definition leaves its list empty.
            IList<string> pageClasses = Fun.Tuple<string>();
            IList<string> embeddedClasses = Fun.Tuple<string>();
            ISec visu = MDH.GetSec(mdcl, "Visu");
            if(visu != null) {
                bVisuToplevelTab = MDH
                                       .GetDefOptVal(visu, "Toplevel_Tab", false);

                pageClasses      = MDH
                                       .GetDefOptVal(MDH.GetDef(visu, "Page"), pageClasses);
                embeddedClasses  = MDH
                                       .GetDefOptVal(MDH.GetDef(visu, "Embedded"), embeddedClasses);
            }
            // The constructor takes the embedded list before the page list, the reverse of the
            // order in which they are read.
            return new ModuleVisuDecl(bVisuToplevelTab, embeddedClasses, pageClasses);
        }
    }
}
