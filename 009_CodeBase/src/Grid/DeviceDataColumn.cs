using System;
using System.Data;

namespace CodeBase.Grid
{
    /// <summary>
    /// Column of a <see cref="DeviceDataTable"/> for one property of the device bindings; the
    /// cells hold the entered values, which are checked against the property's type.
    /// </summary>
    public class DeviceDataColumn : DataColumn
    {
        public DeviceDataColumn(string columnName, Type propertyType)
            : base(columnName, typeof(object))
        {
            PropertyType = propertyType;
        }

        /// <summary>
        /// Gets the type of the device binding's property.
        /// </summary>
        public Type PropertyType { get; private set; }
    }
}
