/*
 * Implements IViewFactory for the package designer, reading its name, description and icon from
 * the project's resources and building a new PackageDesignerView on each Create call.
 */
using System.Resources;
using System.Drawing;


using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.PackageManagement
{
    [PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{E65D7C32-7CB4-4401-8833-C600C3EE404F}")]
    public class PackageDesignerViewFactory :  IViewFactory
    {
        public string Name
        {
            get{return Properties.Resources.PackageDesignerCaption;}
        }

        public string Description
        {
            get { return Properties.Resources.PackageDesignerDescription; }
        }

        public Icon SmallIcon
        {
            get { return Properties.Resources.PackageDesigner; }
        }

        public Icon LargeIcon
        {
            // Returns the small icon, so both sizes show the same resource.
            get {return SmallIcon;}
        }

        public IView Create()
        {
            // No instance is cached; each call yields a separate view.
            return new PackageDesignerView();
        }
    }
}
