/*
 * Creates Component elements either directly under a Package or nested inside another Component.
 * Each new component gets an id from Manager.PackageDesignContext.GetUniqueId, is added to its
 * parent and is registered with a package.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// ComponentFactory accepts parent Package or Component
    /// </summary>
    class ComponentFactory : IElementFactory2
    {
        #region IElementFactory Members

        public bool AcceptsParent(object parent)
        {
            // Accepts either parent type; any other object, null included, returns false.
            if (parent is Package || parent is Component)
                return true;
            else
                return false;
        }

        public object Create(object parent)
        {
            // Stays null when parent is neither type, so Create then returns null instead of
            // throwing.
            Component component = null;
            if (parent is Package)
            {
                component = new Component((Package)parent);
                // The id is set before AddObject and RegisterComponent, so both calls already see
                // it.
                component.Id = Manager.PackageDesignContext.GetUniqueId();
                ((Package)parent).AddObject(component);
                ((Package)parent).RegisterComponent(component);
            }
            else if (parent is Component)
            {
                // A nested component takes its package from the parent Component and records that
                // parent in ParentComponent; registration then goes through Manager.Package.
                component = new Component((Package)((Component)parent).Package);
                component.Id = Manager.PackageDesignContext.GetUniqueId();
                component.ParentComponent = (IComponent)parent;
                ((Component)parent).AddObject(component);
                Manager.Package.RegisterComponent(component);
            }
            
            return component;
        }

        public string Name
        {
            get { return FactoryStrings.ComponentFactoryName; }
        }

        public string Description
        {
            get { return FactoryStrings.ComponentFactoryDescription; }
        }

        public Icon Icon
        {
            get { return global::PELTELOR.ElreVia.PackageManagement.Properties.Resources.Component; }
        }

        public FactoryCategory Category
        {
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
