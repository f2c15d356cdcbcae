/*
 * Attaches a new InformationalProfileItem to a Component. AcceptsParent guards the unchecked cast
 * inside Create, and the item is returned only after it has been added to the parent.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// InformationalProfileItemFactory accepts only parent Component.
    /// </summary>
    class InformationalProfileItemFactory : IElementFactory2
    {
        #region IElementFactory Members

        public bool AcceptsParent(object parent)
        {
            // Any other parent, null included, is refused.
            if (parent is Component)
                return true;
            else
                return false;
        }

        public object Create(object parent)
        {
            // Example: Create(component) returns the new item already added to component, while
            // Create(package) throws InvalidCastException at the cast.
            InformationalProfileItem informationalProfile = new InformationalProfileItem();
            ((Component)parent).AddObject(informationalProfile);
           
            return informationalProfile;
        }

        public string Name
        {
            get { return FactoryStrings.InformationalProfileItemFactoryName; }
        }

        public string Description
        {
            get { return FactoryStrings.InformationalProfileItemFactoryDescription; }
        }

        public Icon Icon
        {
            get { return global::PELTELOR.ElreVia.PackageManagement.Properties.Resources.InfoIcon; }
        }

        /// <summary>
        /// Grouped under FactoryCategory.Component, not Requirement.
        /// </summary>
        public FactoryCategory Category
        {
            get { return FactoryCategory.Component; }
        }

        public bool Enabled
        {
            get
            {
                // Fixed at true; Create does not consult Enabled.
                return true;
            }
        }

        #endregion


    }
}
