/*
 * Creates a ProfileChangeItem under a Component, the only parent AcceptsParent lets through.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// ProfileChangeItemFactory accepts only parent Component.
    /// </summary>
    class ProfileChangeItemFactory : IElementFactory2
    {
        #region IElementFactory Members

        public bool AcceptsParent(object parent)
        {
            // null returns false rather than throwing.
            if (parent is Component)
                return true;
            else
                return false;
        }

        public object Create(object parent)
        {
            // Create itself checks nothing: the cast throws for any other type, so the
            // AcceptsParent check must come first.
            ProfileChangeItem plugIn = new ProfileChangeItem();
            ((Component)parent).AddObject(plugIn);
           
            return plugIn;
        }

        public string Name
        {
            get { return FactoryStrings.ProfileChangeItemFactoryName; }
        }

        public string Description
        {
            get { return FactoryStrings.ProfileChangeItemFactoryDescription; }
        }

        public Icon Icon
        {
            // No icon: null is returned.
            get { return null; }
        }

        public FactoryCategory Category
        {
            // Sorted under FactoryCategory.Component like the other item factories that take a
            // Component.
            get { return FactoryCategory.Component; }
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
