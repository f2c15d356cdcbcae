/*
 * Creates an empty FileItem and adds it to the Component passed to Create.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// FileItemFactory accepts only parent Component.
    /// </summary>
    class FileItemFactory : IElementFactory2
    {
        #region IElementFactory Members

        public bool AcceptsParent(object parent)
        {
            // Accepts only a Component; null and a Package give false.
            if (parent is Component)
                return true;
            else
                return false;
        }

        public object Create(object parent)
        {
            // Create does not check the parent type itself: the cast throws for anything but a
            // Component, so AcceptsParent is its precondition.
            FileItem file = new FileItem();
            ((Component)parent).AddObject(file);
           
            return file;
        }

        public string Name
        {
            get { return FactoryStrings.FileItemFactoryName; }
        }

        public string Description
        {
            get { return FactoryStrings.FileItemFactoryDescription; }
        }

        public Icon Icon
        {
            // Supplies a resource icon, where several of the other factories return null.
            get { return global::PELTELOR.ElreVia.PackageManagement.Properties.Resources.File; }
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
