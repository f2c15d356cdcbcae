/*
 * Abstract base for device categories. Subclasses supply Name and Category. By default Description
 * repeats Name, both icons are null and ParentDeviceCategory is Guid.Empty, so a subclass
 * overrides only the members whose values differ.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.DeviceObject;

namespace Hadron.Categories
{
    #region BaseCategory class

    public abstract class BaseCategory : PELTELOR.ElreVia.DeviceObject.IDeviceCategory
    {
        public abstract string Name { get; }

        public abstract int Category { get; }

        #region IDeviceCategory Members

        public virtual string Description
        {
            get
            {
                return this.Name;
            }
        }

        public virtual Icon LargeIcon
        {
            get
            {
                return null;
            }
        }

        public virtual Guid ParentDeviceCategory
        {
            get
            {
                // Returns Guid.Empty unless a subclass overrides it.
                return Guid.Empty;
            }
        }

        public virtual Icon SmallIcon
        {
            get
            {
                return null;
            }
        }

        #endregion
    }

    #endregion
}
