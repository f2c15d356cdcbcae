using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace CodeBase.Grid
{
    /// <summary>
    /// Grid of the device bindings of a device editor page.
    /// </summary>
    public class DeviceDataGrid : DataGridView
    {
        /// <summary>
        /// Converts a cell value to the type of the property it is stored in. An empty cell fits
        /// a property that can hold null.
        /// </summary>
        /// <returns>false when the value does not convert to that type.</returns>
        public static bool TryParse(Type propertyType, object value, out object result)
        {
            result = null;
            if (value == null || value is DBNull)
            {
                return !propertyType.IsValueType || Nullable.GetUnderlyingType(propertyType) != null;
            }

            if (propertyType.IsInstanceOfType(value))
            {
                result = value;
                return true;
            }

            try
            {
                var converter = TypeDescriptor.GetConverter(Nullable.GetUnderlyingType(propertyType) ?? propertyType);
                result = converter.ConvertFrom(null, CultureInfo.InvariantCulture, Convert.ToString(value, CultureInfo.InvariantCulture));
                return result != null;
            }
            catch (Exception)
            {
                result = null;
                return false;
            }
        }

        /// <summary>
        /// Online, the values are shown and cannot be edited.
        /// </summary>
        public void UpdateOnlineMode(bool isOnline)
        {
            this.ReadOnly = isOnline;
        }
    }
}
