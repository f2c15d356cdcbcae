/*
 * Adds a new DeviceDescriptionItem under a Component; Create relies on AcceptsParent having
 * accepted the parent first.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// DeviceDescriptionItemFactory accepts only parent Component.
    /// </summary>
    class DeviceDescriptionItemFactory : IElementFactory2
    {
        #region IElementFactory Members

        public bool AcceptsParent(object parent)
        {
            // Only a Component passes; a Package or null returns false.
            if (parent is Component)
                return true;
            else
                return false;
        }

        public object Create(object parent)
        {
            // The item is created empty and attached with AddObject; unlike in ComponentFactory,
            // no id is assigned.
            DeviceDescriptionItem deviceDescription = new DeviceDescriptionItem();
            ((Component)parent).AddObject(deviceDescription);
           
            return deviceDescription;
        }

        public string Name
        {
            get { return FactoryStrings.DeviceDescriptionItemFactoryName; }
        }

        public string Description
        {
            get { return FactoryStrings.DeviceDescriptionItemFactoryDescription; }
        }

        public Icon Icon
        {
            get { return global::PELTELOR.ElreVia.PackageManagement.Properties.Resources.Device;  }
        }

        public FactoryCategory Category
        {
            // Listed under FactoryCategory.Component with the other item factories that take a
            // Component.
            get { return FactoryCategory.Component; }
        }

        public bool Enabled
        {
            get
            {
                // Constant true, so this factory is always enabled.
                return true;
            }
        }

        #endregion


    }
}
