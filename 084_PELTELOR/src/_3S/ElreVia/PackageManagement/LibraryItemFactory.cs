/*
 * Produces a LibraryItem and adds it to the Component given as parent; only Component parents are
 * accepted.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// LibraryItemFactory accepts only parent Component.
    /// </summary>
    class LibraryItemFactory : IElementFactory2
    {
        #region IElementFactory Members

        public bool AcceptsParent(object parent)
        {
            // null and a Package fail the is test and return false.
            if (parent is Component)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Precondition: AcceptsParent(parent) is true; otherwise the cast throws.
        /// </summary>
        public object Create(object parent)
        {
            // No id or other property is set; the item is added to the parent just as it was
            // created.
            LibraryItem library = new LibraryItem();
            ((Component)parent).AddObject(library);
           
            return library;
        }

        public string Name
        {
            get { return FactoryStrings.LibraryItemFactoryName; }
        }

        public string Description
        {
            get { return FactoryStrings.LibraryItemFactoryDescription; }
        }

        public Icon Icon
        {
            get { return global::PELTELOR.ElreVia.PackageManagement.Properties.Resources.LibManEditorSmall;  }
        }

        public FactoryCategory Category
        {
            get { return FactoryCategory.Component; }
        }

        public bool Enabled
        {
            get
            {
                // Constant true, unlike ExternalDependencyFactory.
                return true;
            }
        }

        #endregion


    }
}
