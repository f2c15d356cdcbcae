/*
 * Adds a new MinimumPlugInVersionDependency to a Component. It is one of the
 * FactoryCategory.Requirement factories and, unlike ExternalDependencyFactory, it is enabled.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// MinimumPlugInVersionDependencyFactory accepts only parent Component.
    /// </summary>
    class MinimumPlugInVersionDependencyFactory : IElementFactory2
    {
        #region IElementFactory Members

        public bool AcceptsParent(object parent)
        {
            // Only a Component is accepted; null returns false.
            if (parent is Component)
                return true;
            else
                return false;
        }

        public object Create(object parent)
        {
            // Created with default values and added to the parent at once, so the dependency
            // belongs to the component before Create returns.
            MinimumPlugInVersionDependency dependency = new MinimumPlugInVersionDependency();
            ((Component)parent).AddObject(dependency);
           
            return dependency;
        }

        public string Name
        {
            get { return FactoryStrings.MinimumPlugInVersionDependencyFactoryName; }
        }

        public string Description
        {
            get { return FactoryStrings.MinimumPlugInVersionDependencyFactoryDescription; }
        }

        public Icon Icon
        {
            // No icon is supplied; null is returned.
            get { return null;} 
        }

        public FactoryCategory Category
        {
            get { return FactoryCategory.Requirement; }
        }

        public bool Enabled
        {
            get
            {
                // Constant true.
                return true; 
            }
        }

        #endregion


    }
}
