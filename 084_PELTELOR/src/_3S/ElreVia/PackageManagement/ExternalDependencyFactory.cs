/*
 * Adds a new ExternalDependency to a Component under FactoryCategory.Requirement; its Enabled
 * property is fixed at false.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// ExternalDependencyFactory accepts only parent Component.
    /// </summary>
    class ExternalDependencyFactory : IElementFactory2
    {
        #region IElementFactory Members

        public bool AcceptsParent(object parent)
        {
            // Rejects a Package, null and every other type.
            if (parent is Component)
                return true;
            else
                return false;
        }

        public object Create(object parent)
        {
            // The cast assumes AcceptsParent has already accepted parent; any other type throws
            // InvalidCastException.
            ExternalDependency dependency = new ExternalDependency();
            ((Component)parent).AddObject(dependency);
           
            return dependency;
        }

        public string Name
        {
            get { return FactoryStrings.ExternalDependencyFactoryName; }
        }

        public string Description
        {
            get { return FactoryStrings.ExternalDependencyFactoryDescription; }
        }

        public Icon Icon
        {
            // Returns null, so this entry supplies no icon.
            get { return null; }
        }

        public FactoryCategory Category
        {
            get { return FactoryCategory.Requirement; }
        }

        public bool Enabled
        {
            get
            {
                // Constant false, the only Enabled here that is not true; Create itself does not
                // check it.
                return false;
            }
        }

        #endregion


    }
}
