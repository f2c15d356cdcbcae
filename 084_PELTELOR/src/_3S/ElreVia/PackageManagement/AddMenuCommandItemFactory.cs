/*
 * Adds a new AddMenuCommandItem as a child of a Component; AcceptsParent decides whether Create
 * may be given that parent.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// AddMenuCommandItemFactory accepts only parent Component.
    /// </summary>
    class AddMenuCommandItemFactory : IElementFactory2
    {
        #region IElementFactory Members

        public bool AcceptsParent(object parent)
        {
            // A null parent fails the is test, so it returns false.
            if (parent is Component)
                return true;
            else
                return false;
        }

        public object Create(object parent)
        {
            // Casts without checking: a parent that is not a Component throws
            // InvalidCastException, and null throws NullReferenceException at AddObject, so
            // AcceptsParent must have returned true first.
            AddMenuCommandItem addMenuCommandItem = new AddMenuCommandItem();
            ((Component)parent).AddObject(addMenuCommandItem);
           
            return addMenuCommandItem;
        }

        public string Name
        {
            get { return FactoryStrings.AddMenuCommandItemFactoryName; }
        }

        public string Description
        {
            get { return FactoryStrings.AddMenuCommandItemFactoryDescription; }
        }

        public Icon Icon
        {
            get { return global::PELTELOR.ElreVia.PackageManagement.Properties.Resources.PopupMenu; }
        }

        public FactoryCategory Category
        {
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
