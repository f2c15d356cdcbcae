/*
 * Creates a TargetDirectoryDefinition directly under a Package and gives it an id from
 * Manager.PackageDesignContext.GetUniqueId before adding it.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// TargetDirectoryDefinitionFactory accepts only parent Package.
    /// </summary>
    class TargetDirectoryDefinitionFactory : IElementFactory2
    {
        #region IElementFactory Members

        public bool AcceptsParent(object parent)
        {
            // The only factory here that accepts nothing but a Package; a Component or null
            // returns false.
            if (parent is Package)
                return true;
            else
                return false;
        }

        public object Create(object parent)
        {
            TargetDirectoryDefinition target = new TargetDirectoryDefinition();
            // The id is set before AddObject, so the package receives the definition with its id
            // already in place; unlike a Component, it is not passed to RegisterComponent.
            target.Id = Manager.PackageDesignContext.GetUniqueId();
            ((Package)parent).AddObject(target);
            return target;
        }

        public string Name
        {
            get { return FactoryStrings.TargetDirectoryDefinitionFactoryName; }
        }

        public string Description
        {
            get { return FactoryStrings.TargetDirectoryDefinitionFactoryDescription; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        public FactoryCategory Category
        {
            // Shares FactoryCategory.Common with ComponentFactory, the other factory that accepts
            // a Package.
            get { return FactoryCategory.Common; }
        }

        public bool Enabled
        {
            get
            {
                return true;
            }
        }

        #endregion


    }
}
