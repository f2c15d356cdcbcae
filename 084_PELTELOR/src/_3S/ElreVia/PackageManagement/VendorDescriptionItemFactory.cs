/*
 * Adds a new VendorDescriptionItem to a Component; AcceptsParent limits the parent to that type.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// VendorDescriptionItemFactory accepts only parent component
    /// </summary>
    class VendorDescriptionItemFactory : IElementFactory2
    {
        #region IElementFactory Members

        public bool AcceptsParent(object parent)
        {
            // null and a Package return false.
            if (parent is Component)
                return true;
            else
                return false;
        }

        public object Create(object parent)
        {
            // The cast assumes a Component; any other parent throws InvalidCastException before
            // anything is added.
            VendorDescriptionItem vendorDescription = new VendorDescriptionItem();
            ((Component)parent).AddObject(vendorDescription);
           
            return vendorDescription;
        }

        public string Name
        {
            get { return FactoryStrings.VendorDescriptionItemFactoryName; }
        }

        public string Description
        {
            get { return FactoryStrings.VendorDescriptionItemFactoryDescription; }
        }

        public Icon Icon
        {
            // Returns null, so no icon is given.
            get { return null; }
        }

        public FactoryCategory Category
        {
            // Same category as the other item factories that take only a Component.
            get { return FactoryCategory.Component; }
        }

        public bool Enabled
        {
            get
            {
                // Always true.
                return true;
            }
        }

        #endregion


    }
}
