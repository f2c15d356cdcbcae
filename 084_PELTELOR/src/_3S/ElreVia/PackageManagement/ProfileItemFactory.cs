/*
 * Adds a new ProfileItem to a Component, with no icon and under FactoryCategory.Component.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// ProfileItemFactory accepts only parent Component.
    /// </summary>
    class ProfileItemFactory : IElementFactory2
    {
        #region IElementFactory Members

        public bool AcceptsParent(object parent)
        {
            // Only a Component is accepted; null is among the parents rejected.
            if (parent is Component)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Precondition: AcceptsParent(parent) is true; a Package makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public object Create(object parent)
        {
            // The item is added to the parent at once, and Create returns that same instance.
            ProfileItem profile = new ProfileItem();
            ((Component)parent).AddObject(profile);
           
            return profile;
        }

        public string Name
        {
            get { return FactoryStrings.ProfileItemFactoryName; }
        }

        public string Description
        {
            get { return FactoryStrings.ProfileItemFactoryDescpription; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        public FactoryCategory Category
        {
            get { return FactoryCategory.Component; }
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
